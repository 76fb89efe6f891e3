/*
 * Event data carrying the price chosen when a pay button is clicked.
 */
namespace Monetization.ViewModels
{
    using System;

    public class PayButtonClickedEventArgs : EventArgs
    {
        public PayButtonClickedEventArgs(double selectedPrice)
        {
            SelectedPrice = selectedPrice;
        }

        public double SelectedPrice { get; }
    }
}
