/*
 * Raises ContinuePressed when the gift screen's continue is pressed.
 */
using Monetization.Services.TextProviders;
using System;

namespace Monetization.ViewModels
{
    public interface IGiftViewModel
    {
        event Action ContinuePressed;
    }
}
