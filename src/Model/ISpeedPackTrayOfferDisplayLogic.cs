using System;

namespace Monetization.Model
{
    /// <summary>
    /// Tells the host when to show and hide the speed pack tray offer.
    /// </summary>
    public interface ISpeedPackTrayOfferDisplayLogic
    {
        event Action ShouldShow;

        event Action ShouldHide;

        void ApplicationActivated();

        void ApplicationDeactivated();

        void UserClickedCross();

        void SetConversionProgress(double? value);
    }
}
