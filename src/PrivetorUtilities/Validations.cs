using System.Text.RegularExpressions;

namespace PrivetorUtilities
{
    /// <summary>
    /// Input checks: the map coordinate fields take digits only, names have a length range.
    /// </summary>
    public static class Validations
    {
        /// <summary>
        /// UIInput.OnChanged handler of a map coordinate field: a text with anything but digits is
        /// put back to the previous text.
        /// </summary>
        public static void OnMapCoordInput(UIInput input, string oldText, string newText)
        {
            if (!Regex.IsMatch(newText, "^[0-9]*$"))
            {
                input.text = oldText;
            }
        }

        public static bool ValidStringLength(string text, int minLength, int maxLength)
        {
            return text != null && text.Length >= minLength && text.Length <= maxLength;
        }

        public static bool ValidStringByRegexp(string text, string pattern, RegexOptions options)
        {
            return text != null && Regex.IsMatch(text, pattern, options);
        }
    }
}
