using System.Text.RegularExpressions;

namespace SytaNix
{
    /// <summary>
    /// Matches a whole text against a pattern where * stands for any run of characters and ? for
    /// one character, ignoring case. Example: "Amount*" matches "amount due".
    /// </summary>
    public static class WildcardMatch
    {
        public static bool MatchesPattern(string text, string pattern)
        {
            if (text == null || pattern == null)
                return false;
            string regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
