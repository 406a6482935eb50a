using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PDFRuntime
{
    internal class Util
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> GetPage(string pageSet, int count)
        {
            if (string.IsNullOrEmpty(pageSet))
            {
                return null;
            }

            var list = new List<int>();
            try
            {
                var separator = new[]
                {
                    ','
                };
                var array = pageSet.Split(separator);
                for (var i = 0; i < array.Length; i++)
                {
                    int num;
                    if (!array[i].Contains("-") && int.TryParse(array[i].Trim(), out num))
                    {
                        if (count == -1 || num <= count)
                        {
                            list.Add(num);
                        }

                        continue;
                    }

                    if (!array[i].Contains("-"))
                    {
                        continue;
                    }

                    var num2 = 0;
                    var num3 = 0;
                    var separator2 = new[]
                    {
                        '-'
                    };
                    var array2 = array[i].Split(separator2);
                    int.TryParse(array2[0], out num2);
                    int.TryParse(array2[1], out num3);
                    if (num2 >= num3)
                    {
                        var temp = num2;
                        num2 = num3;
                        num3 = temp;
                    }

                    for (var j = num2; j <= num3; j++)
                    {
                        if (j <= 0 || (j > count && count != -1) || list.Contains(j))
                        {
                            continue;
                        }

                        list.Add(j);
                    }

                }
            }
            catch
            {
                return null;
            }

            return list;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetPageList(string pageRange)
        {
            var arrayList = new ArrayList();
            var separator = new[]
            {
                ','
            };
            var array = pageRange.Split(separator);
            foreach (var text in array)
            {
                if (text != "")
                {
                    var separator2 = new[]
                    {
                        '-'
                    };
                    var array2 = text.Split(separator2);
                    if (array2.Length == 1)
                    {
                        if (array2[0] != "")
                        {
                            arrayList.Add(int.Parse(array2[0]));
                        }
                    }
                    else if (array2.Length > 1)
                    {
                        var num = 0;
                        var num2 = 0;
                        if (array2[0] != "")
                        {
                            num = int.Parse(array2[0]);
                        }

                        if (array2[1] != "")
                        {
                            num2 = int.Parse(array2[1]);
                        }

                        if (num == 0 || num2 == 0)
                        {
                            if (num != num2)
                            {
                                if (num == 0)
                                {
                                    arrayList.Add(num2);
                                }
                                else
                                {
                                    arrayList.Add(num);
                                }
                            }
                        }
                        else if (num == num2)
                        {
                            arrayList.Add(num);
                        }
                        else if (num < num2)
                        {
                            for (var j = num; j <= num2; j++)
                            {
                                arrayList.Add(j);
                            }
                        }
                        else
                        {
                            for (var k = num; k >= num2; k--)
                            {
                                arrayList.Add(k);
                            }
                        }
                    }
                }
            }

            return (int[]) arrayList.ToArray(typeof(int));
        }
    }
}
