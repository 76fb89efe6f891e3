namespace Monetization.Payments
{
    /// <summary>
    /// A gift the user gets once, such as unlimited downloads.
    /// </summary>
    public interface IGift
    {
        bool IsObtained { get; }

        void Obtain();
    }
}
