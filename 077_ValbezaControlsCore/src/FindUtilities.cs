using System;
using System.Windows.Documents;
using static System.StringComparison;


namespace Valbeza.Controls.Core
{

    public class FindUtilities
    {

        public const StringComparison CaseSensitiveStringComparison = Ordinal;
        public const StringComparison CaseInsensitiveStringComparison = OrdinalIgnoreCase;

        /// <summary>
        /// Returns the index of the string in the container or null if the string is not found.
        /// </summary>
        public static int? GetIndexInText(string haystack, string needle, LogicalDirection direction, FindOptions options)
        {

            var comparisonType = options.HasFlag(FindOptions.MatchCase) ? CaseSensitiveStringComparison : CaseInsensitiveStringComparison;

            //##############################################################
            //# In each case, remember that 0 is an acceptable index value,
            //# so '-1' is the only value that indicates nothing found.
            //##############################################################

            Func<int, int> findInstance;
            // Search stops once the index leaves the haystack range [0, Length).
            Func<int, bool> continueCondition = (i) => { return (i > -1 && i < haystack.Length); };

            Func<int, int> progress;
            int startIndex;

            if (direction == LogicalDirection.Forward)
            {
                findInstance = (i) => haystack.IndexOf(needle, i, comparisonType);
                progress = (i) => i + 1;
                startIndex = 0;
            }
            else
            {
                findInstance = (i) => haystack.LastIndexOf(needle, i, comparisonType);
                // Moves the backward search start to just before the end of the rejected match, so
                // the next LastIndexOf finds an earlier or overlapping occurrence.
                progress = (i) => i + needle.Length - 2;
                // LastIndexOf with a start index equal to Length is accepted by .NET only for an
                // empty haystack. Otherwise the index must be below Length.
                startIndex = haystack.Length;
            }

            int foundAt;
            bool foundValid;

            do
            {
                foundAt = findInstance(startIndex);
                foundValid = (-1 != foundAt);
                // A miss sets startIndex to -1, which ends the loop.
                startIndex = foundAt;

                if (foundValid && (options & FindOptions.WholeWordOnly) != 0)
                {
                    //so it wasn't a whole word, so we'll move along the text and keep on trying.
                    if (!(foundValid = IsWholeWord(haystack, foundAt, needle.Length)))
                    {
                        // Forward search retries one character after the rejected match, for
                        // example "test" in "testing test" is retried from index 1.
                        startIndex = progress(foundAt);
                    }
                }
            }
            while (!foundValid && continueCondition(startIndex));


            return (!foundValid) ? null : foundAt;
        }
        private static bool IsWholeWord(string text, int start, int length)
        {
            var end = start + length;
            return (start == 0                      || !Char.IsLetterOrDigit(text, start - 1)) //NOT in the middle of a word
                                                                                               //here in C#, don't need to worry about false/null check as Char is not a reference type
                && (text.Length == end              || !Char.IsLetterOrDigit(text, end)); //not in middle of a word ( ie "test" in ""testING"... this statement fails, or "into" in "IntoXML"
        }
        /// <summary>
        /// In whole-word mode the entire value must equal the search string, giving 0 on a match
        /// and -1 otherwise. Otherwise it returns the IndexOf result.
        /// </summary>
        public static Func<string, int> CreateSearchFunctionForGivenString(string valueToFind, bool isCaseSensitiveMatch, bool isWholeWordOnly)
        {
            var comparisonType = isCaseSensitiveMatch ? CaseSensitiveStringComparison : CaseInsensitiveStringComparison;

            return (value) =>
            {
                return isWholeWordOnly ?
                    (value.Equals(valueToFind, comparisonType) ? 0 : -1) :
                    value.IndexOf(valueToFind, comparisonType);
            };
        }
    }
}
