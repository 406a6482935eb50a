/*
 * Turns comma-separated page text such as "1,3-5" into page numbers, using two independent static
 * parsers that differ in strictness. GetPage skips bad tokens, limits pages to a count, swaps
 * reversed ranges and drops duplicates that ranges produce, and it returns null on failure.
 * GetPageList keeps the written order and any duplicates, walks reversed ranges downward and lets
 * parse errors reach the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PDFRuntime
{
    internal class Util
    {
        /// <summary>
        /// Returns null for null or empty input or when any step throws. A count of -1 means there
        /// is no upper page limit.
        /// </summary>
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
                var parts = pageSet.Split(',');
                for (var i = 0; i < parts.Length; i++)
                {
                    int page;
                    // A token without a dash that parses is kept if it is within count. It is not
                    // checked against earlier entries, so "2,2" yields two 2s.
                    if (!parts[i].Contains("-") && int.TryParse(parts[i].Trim(), out page))
                    {
                        if (count == -1 || page <= count)
                        {
                            list.Add(page);
                        }

                        continue;
                    }

                    // A token with no dash that failed to parse, such as "abc", is dropped without
                    // error.
                    if (!parts[i].Contains("-"))
                    {
                        continue;
                    }

                    var first = 0;
                    var last = 0;
                    // A dash token always splits into at least two parts. A side that does not
                    // parse stays 0 and parts after the second are ignored, so "-3" covers pages 1
                    // to 3.
                    var range = parts[i].Split('-');
                    int.TryParse(range[0], out first);
                    int.TryParse(range[1], out last);
                    if (first >= last)
                    {
                        var temp = first;
                        first = last;
                        last = temp;
                    }

                    for (var j = first; j <= last; j++)
                    {
                        // For example, "3,5-2" with count 4 works like this: 3 is added, the range
                        // is swapped to 2..5, 2 and 4 are added, 3 is skipped as a duplicate and 5
                        // exceeds count. The result is [3, 2, 4].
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
        
        /// <summary>
        /// Uses int.Parse with no try block, so a non-numeric part throws FormatException to the
        /// caller and null input also throws. Order and duplicates are kept as written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] GetPageList(string pageRange)
        {
            var arrayList = new ArrayList();
            foreach (var text in pageRange.Split(','))
            {
                if (text != "")
                {
                    var range = text.Split('-');
                    if (range.Length == 1)
                    {
                        if (range[0] != "")
                        {
                            arrayList.Add(int.Parse(range[0]));
                        }
                    }
                    else if (range.Length > 1)
                    {
                        var first = 0;
                        var last = 0;
                        if (range[0] != "")
                        {
                            first = int.Parse(range[0]);
                        }

                        if (range[1] != "")
                        {
                            last = int.Parse(range[1]);
                        }

                        // A missing or zero bound makes the range collapse to its other bound, so
                        // "7-" yields only 7. When both bounds are zero, nothing is added.
                        if (first == 0 || last == 0)
                        {
                            if (first != last)
                            {
                                if (first == 0)
                                {
                                    arrayList.Add(last);
                                }
                                else
                                {
                                    arrayList.Add(first);
                                }
                            }
                        }
                        else if (first == last)
                        {
                            arrayList.Add(first);
                        }
                        else if (first < last)
                        {
                            for (var j = first; j <= last; j++)
                            {
                                arrayList.Add(j);
                            }
                        }
                        else
                        {
                            // A descending range is emitted downward, so "5-3" yields 5, 4, 3.
                            for (var k = first; k >= last; k--)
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
