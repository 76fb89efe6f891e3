/*
 * Tests key reactivation at three levels. ReactivateKeyApi builds the request URL for the
 * environment and maps the server's JSON answer to a response. ReactivateKeyService shows a dialog
 * and sends an analytics event for each outcome. The factory-built service reports when
 * reactivation is offered. FixedWebClient returns a fixed body and records the URIs it was asked
 * for, and a null body models an unreachable server. The recording dialog shower and analytics are
 * instance fields, and xUnit creates a new instance for each test, so each test starts with empty
 * records.
 */
using System;
using System.Globalization;
using System.Linq;
using Analytics.Events.FVC;
using Common;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.HashCalculators;
using Monetization.Services.ReactivateKey;
using Xunit;

namespace Monetization.Tests
{
    public class ReactivationTests
    {
        private const string Key = "TEST-KEY-0001";

        private readonly RecordingAnalytics _analytics = new RecordingAnalytics();
        private readonly RecordingDialogShower _dialogs = new RecordingDialogShower();

        /// <summary>
        /// Wires the real service to the recording dialogs and analytics, so each test inspects
        /// what one TryReactivateKey call for Key produced.
        /// </summary>
        private bool TryReactivate(string serverAnswer) =>
            new ReactivateKeyService(_dialogs, new ReactivateKeyApi(new FixedWebClient(serverAnswer), new FixedEnvironment()),
                new SoftwareHashCalculator(), new ReactivateKeyTextProvider(), _analytics).TryReactivateKey(Key);

        [Fact]
        public void ServiceFromTheFactoryRecordsThatReactivationWasOffered()
        {
            var service = new ReactivateKeyServiceFactory().WithAnalytics(_analytics).WithEnvironment(new FixedEnvironment()).Create();

            // Only the result marked CanReactivate may produce an event; the same result without
            // that flag must add nothing.
            service.HandleKeyValidationResult(new KeyValidationResult(true, false, Key, false, false, false) { CanReactivate = true });
            service.HandleKeyValidationResult(new KeyValidationResult(true, false, Key, false, false, false));

            Assert.IsType<ReactivateKeyShowEvent>(Assert.Single(_analytics.Events));
        }

        [Theory]
        [InlineData(ApplicationEnvironment.Production, "https://activation.example/")]
        [InlineData(ApplicationEnvironment.Staging, "https://staging-activation.example/")]
        public void ApiAsksTheEnvironmentsServerWithTheKeyAndTheLowerCasedMachineId(ApplicationEnvironment environment, string host)
        {
            var client = new FixedWebClient("{\"IsSuccess\":true}");

            // The environment picks the host, and the machine id ABCDEF01 must be sent lower-cased
            // as abcdef01.
            new ReactivateKeyApi(client, new FixedEnvironment { Environment = environment }).ReactivateKeyForMachine(Key, "ABCDEF01");

            Assert.Equal(host + "Reactivation/reactivate.php?key=" + Key + "&guid=abcdef01", client.Requests.Single().AbsoluteUri);
        }

        [Theory]
        [InlineData("{\"IsSuccess\":true,\"DaysBeforeNextActivation\":0}", true, 0, null)]
        [InlineData("{\"IsSuccess\":false,\"DaysBeforeNextActivation\":3}", false, 3, null)]
        [InlineData("null", false, -1, "Error in url responce!")]
        public void ApiMapsTheJsonAnswer(string body, bool success, int days, string message)
        {
            // The JSON literal null maps to failure with -1 days and the row's message; real
            // answers keep their days value and leave the message null.
            var response = new ReactivateKeyApi(new FixedWebClient(body), new FixedEnvironment()).ReactivateKeyForMachine(Key, "ABC");

            Assert.Equal(success, response.IsSuccess);
            Assert.Equal(days, response.DaysBeforeNextActivation);
            Assert.Equal(message, response.Message);
        }

        [Theory]
        [InlineData("<html>502 Bad Gateway</html>")]
        [InlineData(null)]
        public void ApiTurnsMalformedAnswersAndUnreachableServersIntoAFailureWithItsCause(string body)
        {
            // HTML and a null body both map to failure with -1 days and a non-empty message giving
            // the cause.
            var response = new ReactivateKeyApi(new FixedWebClient(body), new FixedEnvironment()).ReactivateKeyForMachine(Key, "ABC");

            Assert.False(response.IsSuccess);
            Assert.Equal(-1, response.DaysBeforeNextActivation);
            Assert.False(string.IsNullOrEmpty(response.Message));
        }

        [Fact]
        public void ApprovedReactivationSucceedsAndSaysSo()
        {
            // Success returns true, shows exactly one information dialog with the success title
            // and text, and sends one success event.
            Assert.True(TryReactivate("{\"IsSuccess\":true}"));

            Assert.Equal(Tuple.Create(DravotoCommon.ReactivateSuccessTitle, DravotoCommon.ReactivateSuccessText, DravotoDialogIcon.Information),
                Assert.Single(_dialogs.Shown));
            Assert.IsType<ReactivateKeySuccessEvent>(Assert.Single(_analytics.Events));
        }

        [Fact]
        public void RefusalWithDaysShowsWhenTheKeyCanBeReactivated()
        {
            Assert.False(TryReactivate("{\"IsSuccess\":false,\"DaysBeforeNextActivation\":3}"));

            // The refusal text is formatted with today's date plus DaysBeforeNextActivation (three
            // days ahead here), in the current UI culture's short date pattern "d".
            var date = DateTime.Today.AddDays(3).ToString("d", CultureInfo.CurrentUICulture);
            Assert.Equal(Tuple.Create(DravotoCommon.ReactivateFailedTitle, string.Format(DravotoCommon.ReactivateFailedText, date), DravotoDialogIcon.Error),
                Assert.Single(_dialogs.Shown));
            Assert.IsType<ReactivateKeyFailedEvent>(Assert.Single(_analytics.Events));
        }

        [Fact]
        public void UnreachableServerFailsWithoutADialog()
        {
            // With no answer the call returns false with no dialog and no event.
            Assert.False(TryReactivate(null));

            Assert.Empty(_dialogs.Shown);
            Assert.Empty(_analytics.Events);
        }
    }
}
