/*
 * Recording and hand-driven doubles for UI infrastructure: a navigator, dispatcher, URL opener,
 * dialog shower, timer, clock and a combined result handler. Each one stores what it receives in
 * public lists or counters that tests assert on.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Common.DravotoDialogs;
using Common.Interfaces;
using Common.Services;
using Common.Tools.Web;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;

namespace Monetization.Tests
{
    /// <summary>
    /// Records the view models the UI services show and close.
    /// </summary>
    public class RecordingNavigator : INavigator
    {
        /// <summary>
        /// Calls are kept in order, duplicates included, so tests can count repeated navigation to
        /// the same container.
        /// </summary>
        public List<object> Shown { get; } = new List<object>();
        public List<object> Closed { get; } = new List<object>();

        public void NavigateTo(object viewModel) => Shown.Add(viewModel);

        public void CloseByInstance(object viewModel)
        {
            // The card checkout closes itself from a pool thread.
            lock (Closed)
            {
                Closed.Add(viewModel);
            }
        }
    }

    public class RecordingDispatcher : IThreadDispatcher
    {
        public List<ThreadDispatcherPriority> Priorities { get; } = new List<ThreadDispatcherPriority>();

        /// <summary>
        /// Records the priority and runs the action synchronously on the calling thread.
        /// </summary>
        public void Invoke(ThreadDispatcherPriority priority, Action action)
        {
            Priorities.Add(priority);
            action();
        }
    }

    public class RecordingUrlOpener : IUrlOpener
    {
        public List<Uri> Opened { get; } = new List<Uri>();

        public void OpenUrl(Uri url) => Opened.Add(url);
    }

    public class CountingDialogShower : INotifyDialogShower
    {
        public int Shown { get; private set; }

        /// <summary>
        /// Only counts calls; nothing is displayed.
        /// </summary>
        public void Show() => Shown++;
    }

    /// <summary>
    /// A timer the test fires by hand.
    /// </summary>
    public class ManualTimer : ITimerWrapper
    {
        /// <summary>
        /// Start and Stop only flip this flag, and nothing fires by itself; the test calls Fire.
        /// </summary>
        public bool IsEnabled { get; set; }

        public event ElapsedEventHandler Elapsed;

        public void Start() => IsEnabled = true;

        public void Stop() => IsEnabled = false;

        /// <summary>
        /// Raises Elapsed synchronously with null event args, so handlers used with this timer must
        /// not read them.
        /// </summary>
        public void Fire() => Elapsed?.Invoke(this, null);
    }

    public class FixedClock : IDateTimeProvider
    {
        /// <summary>
        /// Settable, starting at a fixed value so time-based results repeat from run to run.
        /// </summary>
        public DateTime Now { get; set; } = new DateTime(2026, 1, 1);
    }

    /// <summary>
    /// Stands in for a wizard: records each handler call by name ("Close", "PayPal:Year", ...).
    /// </summary>
    public class RecordingHandler : IOfferResultHandler, IEnterKeyResultHandler, IBarrierHandler, IGiftHandler
    {
        /// <summary>
        /// Each entry is the call name plus any argument, for example HandlePayWithPayPal with a
        /// Year offer adds "PayPal:Year".
        /// </summary>
        public List<string> Calls { get; } = new List<string>();

        public void HandleClose() => Calls.Add("Close");
        public void HandleAlreadyHaveKey() => Calls.Add("AlreadyHaveKey");
        public void HandlePayWithPayPal(IOffer offer) => Calls.Add("PayPal:" + offer.Type);
        public void HandlePayWithFastSpring(IOffer offer) => Calls.Add("FastSpring:" + offer.Type);
        public void HandleKeyChanged(string key) => Calls.Add("KeyChanged:" + key);
        public void HandleEnteredKeyAccept(string key) => Calls.Add("Accept:" + key);
        public void HandleGetKeyLink() => Calls.Add("GetKey");
        public void HandleReactivateKeyLink(string key) => Calls.Add("Reactivate:" + key);
        public void HandleGetFreeKeyLink(string key) => Calls.Add("FreeKey:" + key);
        public void HandleAccept() => Calls.Add("BarrierAccept");
        /// <summary>
        /// IBarrierHandler and IGiftHandler both declare HandleShown, so each is implemented
        /// explicitly and records its own name to tell barrier showings from gift showings.
        /// </summary>
        void IBarrierHandler.HandleShown() => Calls.Add("BarrierShown");
        public void HandleContinue() => Calls.Add("GiftContinue");
        void IGiftHandler.HandleShown() => Calls.Add("GiftShown");
    }
}
