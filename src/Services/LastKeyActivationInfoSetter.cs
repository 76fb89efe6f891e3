/*
 * Records the current local time as an invariant-culture string under a fixed registry value name,
 * in a session disposed right after the write.
 */
using System;
using System.Globalization;
using Common.Tools;

namespace Monetization.Services
{
    public class LastKeyActivationInfoSetter : ILastKeyActivationInfoSetter
    {
        private const string RegistryKey = "LastKeyActivationTime";

        private readonly IRegedit _regedit;

        public LastKeyActivationInfoSetter(IRegedit regedit)
        {
            _regedit = regedit;
        }

        public void SetLastKeyActivationTime()
        {
            using (var regSession = _regedit.OpenSession())
            {
                regSession.SetValue(RegistryKey, DateTime.Now.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
