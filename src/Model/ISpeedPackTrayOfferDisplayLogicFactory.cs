namespace Monetization.Model
{
    /// <summary>
    /// Creates the tray offer display logic.
    /// </summary>
    public interface ISpeedPackTrayOfferDisplayLogicFactory
    {
        ISpeedPackTrayOfferDisplayLogic CreateInstance();
    }
}
