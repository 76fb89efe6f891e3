/*
 * Reactivates a license key on this machine, sending a software hash as the machine id to the
 * reactivation API. On success it records analytics, shows an information dialog and returns true.
 * A failure with no message and a positive wait shows the date the key can next be reactivated.
 * Any other failure returns false with no dialog or event. HandleKeyValidationResult only reports
 * that reactivation was offered.
 */
using System;
using System.Globalization;
using Analytics;
using Analytics.Events.FVC;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.HashCalculators;
using Monetization.Model;

namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyService : IReactivateKeyService
    {
        private readonly IDravotoDialogShower _dravotoDialogShower;
        private readonly IReactivateKeyApi _reactivateKeyApi;
        private readonly IHashCalculator _hashCalculator;
        private readonly IReactivateKeyTextProvider _reactivateKeyTextProvider;
        private readonly IAnalytics _analytics;

        public ReactivateKeyService(IDravotoDialogShower dravotoDialogShower, IReactivateKeyApi reactivateKeyApi, IHashCalculator hashCalculator, IReactivateKeyTextProvider reactivateKeyTextProvider, IAnalytics analytics)
        {
            _dravotoDialogShower = dravotoDialogShower;
            _reactivateKeyApi = reactivateKeyApi;
            _hashCalculator = hashCalculator;
            _reactivateKeyTextProvider = reactivateKeyTextProvider;
            _analytics = analytics;
        }

        public void HandleKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            if (keyValidationResult.CanReactivate)
                _analytics.HandleEvent(new ReactivateKeyShowEvent());
        }

        public bool TryReactivateKey(string key)
        {
            // The hash's ToString form is the machine id; the API lowercases it before sending.
            string macId = _hashCalculator.GetHash().ToString();
            ReactivateResponse result = _reactivateKeyApi.ReactivateKeyForMachine(key, macId);

            if (result.IsSuccess)
            {
                _analytics.HandleEvent(new ReactivateKeySuccessEvent());
                _dravotoDialogShower.Show(_reactivateKeyTextProvider.ReactivationSuccessTitleText, _reactivateKeyTextProvider.ReactivationSuccessText,
                    DravotoDialogIcon.Information);
                return true;
            }

            // API errors carry a message and -1 days, so they skip this branch and return false
            // silently. Example: a reply of 3 days gives today plus three days, written in the UI
            // culture's short date pattern as the text's {0}.
            if(string.IsNullOrEmpty(result.Message) && result.DaysBeforeNextActivation > 0)
            {
                _analytics.HandleEvent(new ReactivateKeyFailedEvent());
                DateTime nextActivationDate = DateTime.Today.AddDays(result.DaysBeforeNextActivation);
                string failedText = string.Format(_reactivateKeyTextProvider.ReactivationFailedText, nextActivationDate.Date.ToString("d", CultureInfo.CurrentUICulture));
                _dravotoDialogShower.Show(_reactivateKeyTextProvider.ReactivationFailedTitleText, failedText, DravotoDialogIcon.Error);
                return false;
            }
            return false;
        }
    }
}
