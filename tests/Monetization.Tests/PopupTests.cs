/*
 * Drives three popup view models through their commands and checks what each one reports and in
 * what order. For the paid functionality popup, one RecordingPresenter fills two constructor
 * slots, and the test's own handlers write to the same list, so a single joined string checks the
 * whole sequence. The other two tests record the navigator's closes or their own event handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Monetization.ViewModels;
using Monetization.Wizards;
using Xunit;

namespace Monetization.Tests
{
    public class PopupTests
    {
        [Theory]
        [InlineData("offer", "remove branding event,close,offer shown")]
        [InlineData("continue", "continue clicked,continue event,close")]
        [InlineData("close", "close clicked,close event,close")]
        public void PaidFunctionalityPopupReportsEachButtonAndClosesItself(string button, string expected)
        {
            var presenter = new RecordingPresenter();
            // The recorder fills the first and fourth slots, so its entries and the test's
            // handlers land in one ordered log. The last argument runs when the offer is shown.
            var popup = new PaidFunctionalityAttentionPopupViewModel(presenter, null, null, presenter,
                PaidFunctionalityAttentionPopupStartupLocation.Default, () => presenter.Log.Add("offer shown"));
            popup.ContinueButtonClicked += () => presenter.Log.Add("continue clicked");
            popup.CloseButtonClicked += () => presenter.Log.Add("close clicked");
            // Raising the shown event first adds the "show event" entry that every expected
            // sequence starts with.
            presenter.RaisePopupShown();
            var commands = new Dictionary<string, ICommand>
            {
                ["offer"] = popup.ShowOfferCommand, ["continue"] = popup.ContinueCommand, ["close"] = popup.CloseCommand
            };

            commands[button].Execute(null);

            // Example for "continue": show event, continue clicked, continue event, close. The
            // click handler runs before the recorded event and the close comes last, while the
            // offer button logs its event and closes before the offer callback runs.
            Assert.Equal("show event," + expected, string.Join(",", presenter.Log));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HalfVideoPopupRecordsTheAnswerBeforeClosing(bool convertFullVideo)
        {
            var navigator = new RecordingNavigator();
            // The flag starts at the opposite value, so the assertion proves that the command set
            // it.
            var popup = new HalfVideoAttentionPopupViewModel(navigator) { ConvertFullVideoButtonClicked = !convertFullVideo };

            (convertFullVideo ? popup.ConvertFullVideoCommand : popup.ContinueCommand).Execute(null);

            Assert.Equal(convertFullVideo, popup.ConvertFullVideoButtonClicked);
            // The popup must have closed itself through the navigator exactly once.
            Assert.Same(popup, Assert.Single(navigator.Closed));
        }

        [Theory]
        [InlineData(PopularFormatsPurchaseFormSource.FromAvi, "AVI")]
        [InlineData(PopularFormatsPurchaseFormSource.FromDvd, "DVD")]
        [InlineData(PopularFormatsPurchaseFormSource.FromMp4, "MP4")]
        public void BlockFormatNotificationNamesTheFormatAndPassesTheAnswerOn(PopularFormatsPurchaseFormSource source, string format)
        {
            // The source selects the format name put into the localized BlockedFormatText;
            // FromDvd, for example, gives DVD.
            var notification = new BlockFormatNotificationViewModel(source);
            var answers = new List<string>();
            notification.AcceptOfferPressed += () => answers.Add("accept");
            notification.ClosePressed += () => answers.Add("close");

            notification.UnblockPopularFormatsCommand.Execute(null);
            notification.PopupClosedCommand.Execute(null);

            Assert.Equal(string.Format(Monetization.Resources.Monetization.BlockedFormatText, format), notification.BlockedFormatText);
            // Each command raises its own event once, in the order the commands ran.
            Assert.Equal(new[] { "accept", "close" }, answers);
        }
    }
}
