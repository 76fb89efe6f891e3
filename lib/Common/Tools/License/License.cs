namespace Common.Tools.License
{
    /// <summary>
    /// A licence key judged by a licence checker. It can be used on this PC only if the checker's
    /// full check finds it valid, not an e-mail, not blacklisted, not expired and not activated on
    /// another PC; an empty key is never usable. The checker is asked on every read, so a key the
    /// checker stops accepting stops being usable.
    /// </summary>
    public class License : ILicense
    {
        private readonly ILicenseChecker _licenseChecker;

        public License(ILicenseChecker licenseChecker, string key)
        {
            _licenseChecker = licenseChecker;
            Key = key;
        }

        public string Key { get; }

        public bool CanBeUsedOnThisPc
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Key))
                {
                    return false;
                }

                KeyValidationResult result = _licenseChecker.CheckKey(Key, true);
                return result != null
                    && result.IsKeyValid
                    && !result.IsMail
                    && !result.IsKeyBlackListed
                    && !result.IsKeyExpired
                    && !result.IsKeyActivatedOnOtherPc;
            }
        }
    }
}
