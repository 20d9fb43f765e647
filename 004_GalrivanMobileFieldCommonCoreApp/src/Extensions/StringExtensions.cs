/*
 * Replace with a chosen StringComparison. It walks the string with IndexOf, copying the text
 * between matches and writing newValue for each match.
 */
using System;
using System.Linq;
using System.Text;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Extensions
{
    public static class StringExtensions
    {
        public static string Replace(this string str, string oldValue, string newValue, StringComparison comparison)
        {
            // A null or empty oldValue returns the input unchanged.
            if (string.IsNullOrEmpty(oldValue))
            {
                return str;
            }

            var sb = new StringBuilder();

            var previousIndex = 0;
            var index = str.IndexOf(oldValue, comparison);
            while (index != -1)
            {
                sb.Append(str.Substring(previousIndex, index - previousIndex));
                sb.Append(newValue);
                // The search resumes after the match, so matches never overlap: in "aaa", "aa" is
                // replaced once and the final "a" is kept.
                index += oldValue.Length;

                previousIndex = index;
                index = str.IndexOf(oldValue, index, comparison);
            }
            // Appends the text after the last match, or the whole string when nothing matched.
            sb.Append(str.Substring(previousIndex));

            return sb.ToString();
        }
    }
}
