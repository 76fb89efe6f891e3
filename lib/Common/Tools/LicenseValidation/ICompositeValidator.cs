namespace Common.Tools.LicenseValidation
{
    /// <summary>
    /// Finds which pack a key belongs to.
    /// </summary>
    public interface ICompositeValidator
    {
        /// <summary>
        /// The name of the pack whose validator accepts the key; null or empty when none does.
        /// </summary>
        string GetNameOfSuitableValidator(string key);
    }
}
