namespace Monetization.Packs
{
    /// <summary>
    /// Decides where the speed pack offer is placed; the host drives it.
    /// </summary>
    public interface ISpeedPackOfferPlacementStateMachine
    {
    }
}
