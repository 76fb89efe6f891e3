using System;

namespace Common.Tools
{
    /// <summary>
    /// Runs actions, e.g. on the UI thread; the state machines raise their events through it.
    /// </summary>
    public interface IExecutor
    {
        void Execute(Action action);
    }

    /// <summary>
    /// Tells which server environment the application talks to.
    /// </summary>
    public interface IEnvironmentProvider
    {
        ApplicationEnvironment GetEnvironment();
    }

    /// <summary>
    /// The server environments.
    /// </summary>
    public enum ApplicationEnvironment
    {
        Production,
        Staging,
        Development
    }

    /// <summary>
    /// Downloads the body of a URL as a string.
    /// </summary>
    public interface IWebClient
    {
        string GetString(Uri uri);
    }

    /// <summary>
    /// Opens sessions on the application's registry key.
    /// </summary>
    public interface IRegedit
    {
        IRegeditSession OpenSession();

        IRegeditReadonlySession OpenReadonlySession();
    }

    /// <summary>
    /// A read-only session on the application's registry key; disposing it closes the key.
    /// </summary>
    public interface IRegeditReadonlySession : IDisposable
    {
        /// <summary>
        /// The string value of the given name, or <paramref name="defaultValue"/> when it is missing.
        /// </summary>
        string GetValue(string name, string defaultValue);
    }

    /// <summary>
    /// A writable session on the application's registry key.
    /// </summary>
    public interface IRegeditSession : IRegeditReadonlySession
    {
        void SetValue(string name, string value);
    }
}
