using System;
using System.Collections.Generic;
using System.Collections;

namespace Common.Utilities
{
    /// <summary>
    /// This class contains utility functions related to string.
    /// </summary>
    public class StringUtils
    {
        /// <summary>
        /// This function calcuate the specified char count within the string given.
        /// </summary>
        /// <param name="pString">This is the source string.</param>
        /// <param name="pChar">This is the target char to count.</param>
        /// <returns></returns>
        public static int CharCount(string pString, char pChar)
        {
            int result = 0;

            // A null source string throws here.
            CharEnumerator ce = pString.GetEnumerator();

            while (ce.MoveNext())
            {
                if (ce.Current == pChar)
                {
                    result++;
                }
            }

            return result;
        }

        public static bool ContainsOneOf(string pSourceString, IList<string> pSearchList)
        {
            bool result = false;

            for (int i = 0; i < pSearchList.Count; i++)
            {
                // Only the source is lowercased, so search terms match only if they are given in
                // lowercase. An empty term always matches, and an empty list returns false.
                if (pSourceString.ToLower().IndexOf(pSearchList[i]) != -1)
                {
                    // Yes, the given string contains the one of the given search terms.
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
