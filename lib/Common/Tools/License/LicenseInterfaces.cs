using System;

namespace Common.Tools.License
{
    /// <summary>
    /// Checks licence keys; the host provides it.
    /// </summary>
    public interface ILicenseChecker
    {
        /// <param name="key">The typed or stored key.</param>
        /// <param name="fullValidation">True asks for the complete check (blacklist, expiry,
        /// activation on other PCs and reactivation), which every caller in the library wants.</param>
        KeyValidationResult CheckKey(string key, bool fullValidation);

        /// <summary>
        /// Raised when a licence in use turns out to be invalid, e.g. revoked.
        /// </summary>
        event EventHandler LicenseInvalid;
    }

    /// <summary>
    /// A licence key and whether it may be used on this PC.
    /// </summary>
    public interface ILicense
    {
        string Key { get; }

        bool CanBeUsedOnThisPc { get; }
    }

    /// <summary>
    /// Tells whether a valid licence of a product exists.
    /// </summary>
    public interface ILicenseManager
    {
        bool EnsureLicenseIsValid();
    }

    /// <summary>
    /// Reports an activated key to the activation statistics.
    /// </summary>
    public interface IKeyActivationStatisticsSender
    {
        void SendKeyActivation(string key);
    }
}
