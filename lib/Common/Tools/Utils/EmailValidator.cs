using System.Text.RegularExpressions;

namespace Common.Tools.Utils
{
    /// <summary>
    /// Checks the form of an e-mail address: a local part of the usual characters, an "@", and a
    /// domain of dot-separated labels ending in a top-level domain of two or more letters.
    /// </summary>
    public static class EmailValidator
    {
        private const int MaxLength = 254;

        private static readonly Regex EmailRegex = new Regex(
            @"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*" +
            @"@([A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?\.)+[A-Za-z]{2,}\z",
            RegexOptions.CultureInvariant);

        public static bool IsEmailValid(string email)
        {
            return !string.IsNullOrEmpty(email)
                && email.Length <= MaxLength
                && EmailRegex.IsMatch(email);
        }
    }
}
