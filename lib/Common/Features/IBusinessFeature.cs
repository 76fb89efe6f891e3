namespace Common.Features
{
    /// <summary>
    /// A business condition that tells whether a feature applies right now.
    /// </summary>
    public interface IBusinessFeature
    {
        bool IsApplicable();
    }
}
