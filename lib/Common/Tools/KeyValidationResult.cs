namespace Common.Tools
{
    /// <summary>
    /// The verdict of a licence checker on a typed key. The checker also sets whether the key is
    /// activated on another PC and whether it can be reactivated; the key-entry code may mark it as
    /// already activated on this PC.
    /// </summary>
    public class KeyValidationResult
    {
        /// <param name="isKeyValid">The key is a valid licence key.</param>
        /// <param name="emailInsteadOfKey">An e-mail address was typed instead of a key.</param>
        /// <param name="key">The key as the checker read it.</param>
        /// <param name="isKeyHacked">The key is blacklisted.</param>
        /// <param name="isUrlFallback">The check fell back to the URL check; accepted, not kept.</param>
        /// <param name="isKeyExpired">The key has expired.</param>
        public KeyValidationResult(bool isKeyValid, bool emailInsteadOfKey, string key, bool isKeyHacked, bool isUrlFallback, bool isKeyExpired)
        {
            IsKeyValid = isKeyValid;
            IsMail = emailInsteadOfKey;
            Key = key;
            IsKeyBlackListed = isKeyHacked;
            IsKeyExpired = isKeyExpired;
        }

        public bool IsKeyValid { get; }

        public bool IsMail { get; }

        public string Key { get; }

        public bool IsKeyBlackListed { get; }

        public bool IsKeyExpired { get; }

        public bool IsKeyActivatedOnOtherPc { get; set; }

        public bool CanReactivate { get; set; }

        public bool IsKeyActivatedOnThisPc { get; set; }
    }
}
