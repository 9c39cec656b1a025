/*
 * Splits filter text into lowercase sorted terms and compares two filter strings by their term
 * sets. TermsDiffer prefixes each term with a looked-up string, passes the combined set to
 * termSource, and removes the returned entries from both sets before comparing.
 */
using am;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalviRio.Common.Filter
{
    public sealed class FilterUtils
    {
        /// <summary>
        /// Null gives an empty array; duplicates are kept, so "Foo, bar.foo" gives
        /// ["bar","foo","foo"].
        /// </summary>
        public static string[] SplitTerms(string text)
        {
            string[] array9;
            if (text != null)
            {
                List<string> list = new List<string>();
                char[] array = new char[]
                {
                    '*',
                    '.',
                    ' ',
                    ',',
                    ';',
                    '"',
                    '\''
                };
                string[] array2 = text.Split(array, StringSplitOptions.RemoveEmptyEntries);
                foreach (string term in array2)
                {
                    string text2 = term.ToLowerInvariant();
                    list.Add(text2);
                }
                IComparer<string> comparer = StringComparer.InvariantCulture;
                list.Sort(comparer);
                string[] array3 = list.ToArray();
                array9 = array3;
            }
            else
            {
                string[] array4 = new string[0];
                array9 = array4;
            }
            string[] array5 = array9;
            string[] array6 = array5;
            return array6;
        }

		public static bool TermsDiffer(string first, string second, sx termSource)
		{
			bool result;
			// Equal strings, including two nulls, count as not differing without being split.
			if (first == second)
			{
				result = false;
			}
			else
			{
				HashSet<string> hashSet = new HashSet<string>(FilterUtils.SplitTerms(first));
				HashSet<string> hashSet2 = new HashSet<string>(FilterUtils.SplitTerms(second));
				HashSet<string> hashSet3 = new HashSet<string>(Enumerable.Select<string, string>(hashSet, (string term) => af.afv.ogz(13499) + term));
				hashSet3.UnionWith(Enumerable.Select<string, string>(hashSet2, (string term) => af.afv.ogz(13499) + term));
				// If neither text yields any term, e.g. "*;" versus "..", they count as equal.
				bool flag = hashSet3.Count > 0;
				if (flag)
				{
					foreach (string current in termSource.hzs(hashSet3.ToArray<string>()))
					{
						// Each returned entry loses its first character before removal; the
						// remaining sets are compared ignoring order and duplicates.
						hashSet.Remove(current.Substring(1));
						hashSet2.Remove(current.Substring(1));
					}
					result = !hashSet.SetEquals(hashSet2);
				}
				else
				{
					result = false;
				}
			}
			return result;
		}
	}
}
