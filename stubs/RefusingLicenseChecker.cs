// Stand-in for the licence key checking service, which tells whether a typed key is a valid
// licence. This stand-in refuses every key: no key is valid here, none is made, and nothing lets
// a key pass. It only recognises an e-mail address typed instead of a key.
using System;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.Utils;

namespace Stubs
{
    /// <summary>
    /// A licence check that answers invalid for every key (an e-mail address is marked as such)
    /// and never reports a licence change.
    /// </summary>
    public class RefusingLicenseChecker : ILicenseChecker
    {
        public event EventHandler LicenseInvalid
        {
            add { }
            remove { }
        }

        public KeyValidationResult CheckKey(string key, bool fullValidation)
        {
            return new KeyValidationResult(false, EmailValidator.IsEmailValid(key), key, false, false, false);
        }
    }
}
