using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Tools
{
    /// <summary>
    /// Encodes strings for storage with the current user's data protection (DPAPI on Windows, the
    /// user's key store under Mono) and Base64. Where data protection is not supported, the text is
    /// only Base64 encoded.
    /// </summary>
    public static class DataProtection
    {
        public static string EncodeString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            try
            {
                bytes = ProtectedData.Protect(bytes, null, DataProtectionScope.CurrentUser);
            }
            catch (PlatformNotSupportedException)
            {
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Reverses <see cref="EncodeString"/>. Returns an empty string for null, empty or
        /// undecodable input instead of throwing.
        /// </summary>
        public static string DecodeString(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
            {
                return string.Empty;
            }

            try
            {
                byte[] bytes = Convert.FromBase64String(encoded);
                try
                {
                    bytes = ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
                }
                catch (PlatformNotSupportedException)
                {
                }
                return Encoding.UTF8.GetString(bytes);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
