using System;
using Microsoft.Win32;

namespace Monetization.Services
{
    /// <summary>
    /// Reads the release of the installed .NET Framework 4 from the registry once; 4.5 and newer
    /// write a Release value of at least 378389 there. A runtime that writes no such key (Mono)
    /// counts as 4.5 or newer when it has the types 4.5 added.
    /// </summary>
    public class DotNetFrameworkVersionChecker : IDotNetFrameworkVersionChecker
    {
        private const string FullFrameworkKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
        private const int Release45 = 378389;

        private readonly Lazy<bool> _isVersion45OrHigherInstalled = new Lazy<bool>(ReadIsVersion45OrHigherInstalled);

        public static DotNetFrameworkVersionChecker Instance { get; } = new DotNetFrameworkVersionChecker();

        private DotNetFrameworkVersionChecker()
        {
        }

        public bool IsVersion45OrHigherInstalled => _isVersion45OrHigherInstalled.Value;

        private static bool ReadIsVersion45OrHigherInstalled()
        {
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = baseKey.OpenSubKey(FullFrameworkKey))
            {
                if (key == null)
                {
                    return Type.GetType("System.Reflection.ReflectionContext", false) != null;
                }
                var release = key.GetValue("Release") as int?;
                return release >= Release45;
            }
        }
    }
}
