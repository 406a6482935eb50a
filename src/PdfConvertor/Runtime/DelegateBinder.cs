/*
 * Fills a type's static fields with delegates at runtime by resolving metadata tokens in this
 * assembly's manifest module.
 */
using System;
using System.Reflection;

namespace PdfConvertor.Runtime
{
	internal sealed class DelegateBinder
	{
		internal static Module ManifestModule;

		internal delegate void ObjectHandler(object o);

		static DelegateBinder()
		{
			ManifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
		}

		internal static void BindDelegates(int typemdt)
		{
			// The resolved type is also the delegate type created, and each field's method is
			// resolved from the field's own token plus 0x6000000, so fields and methods must line
			// up in metadata.
			System.Type oType = ManifestModule.ResolveType(0x2000000 + typemdt);
			System.Reflection.FieldInfo[] oFields = oType.GetFields();
			foreach (System.Reflection.FieldInfo oField in oFields)
			{
				System.Reflection.MethodInfo loadMethod = (System.Reflection.MethodInfo)ManifestModule.ResolveMethod(oField.MetadataToken + 0x6000000);
				oField.SetValue(null, System.Delegate.CreateDelegate(oType, loadMethod));
			}
		}
	}
}
