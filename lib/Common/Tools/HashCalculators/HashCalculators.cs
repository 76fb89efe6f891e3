using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Common.Tools.HashCalculators
{
    /// <summary>
    /// Computes an identifier of this machine.
    /// </summary>
    public interface IHashCalculator
    {
        string GetHash();
    }

    /// <summary>
    /// Identifies this machine by the upper-case hex SHA-1 of values that stay the same across
    /// runs and updates: the machine name, the processor count, the OS platform and whether the
    /// OS is 64-bit.
    /// </summary>
    public class SoftwareHashCalculator : IHashCalculator
    {
        public string GetHash()
        {
            string machineData = string.Join("|",
                Environment.MachineName,
                Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture),
                Environment.OSVersion.Platform.ToString(),
                Environment.Is64BitOperatingSystem.ToString(CultureInfo.InvariantCulture));

            using (var sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(machineData));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    builder.Append(b.ToString("X2", CultureInfo.InvariantCulture));
                }
                return builder.ToString();
            }
        }
    }
}
