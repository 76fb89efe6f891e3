// Namespaces that src imports but takes no type from; each holds one internal marker so that
// the namespace exists.

namespace Common.Models
{
    /// <summary>
    /// Marks the namespace Common.Models.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace Common.Experiments.Tools
{
    /// <summary>
    /// Marks the namespace Common.Experiments.Tools.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace Common.Services.Error
{
    /// <summary>
    /// Marks the namespace Common.Services.Error.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace Common.Utils
{
    /// <summary>
    /// Marks the namespace Common.Utils.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace Common.TranslationSpring.Wpf
{
    /// <summary>
    /// Marks the namespace Common.TranslationSpring.Wpf.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
