namespace SplitTesting.Tests
{
    /// <summary>
    /// FVC split test: the Mega Pack Everywhere offer and texts replace the usual ones in the
    /// Enabled group.
    /// </summary>
    public sealed class MegaPackEverywhereSplitTest
    {
        private MegaPackEverywhereSplitTest()
        {
        }

        /// <summary>
        /// The groups of the test.
        /// </summary>
        public static class Groups
        {
            public const string Enabled = "Enabled";

            public const string Disabled = "Disabled";
        }
    }

    /// <summary>
    /// FVD split test: the advanced cross-sale offers are sold in the Enabled group.
    /// </summary>
    public sealed class AdvancedCrossSaleSplitTest
    {
        private AdvancedCrossSaleSplitTest()
        {
        }

        /// <summary>
        /// The groups of the test.
        /// </summary>
        public static class Groups
        {
            public const string Enabled = "Enabled";

            public const string Disabled = "Disabled";
        }
    }
}
