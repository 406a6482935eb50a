/// <summary>
/// Holds two string constants: a pipe separator and the default image resolution "150".
/// </summary>
internal class StatusStrings
{
    public const string Separator = "|";

    public const string DefaultImgResolution = "150";
}
