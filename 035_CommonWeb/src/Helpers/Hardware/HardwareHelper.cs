using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Helpers;
using Common.Web.Models;

namespace Common.Web.Helpers.Hardware
{
    /// <summary>
    /// The user's and the machine's identifiers, and a description of the machine read from
    /// Windows Management Instrumentation.
    /// </summary>
    public class HardwareHelper : IHardwareHelper
    {
        /// <summary>
        /// A hash of the machine and user names, so the same user on the same machine always gets
        /// the same identifier and no name leaves the machine.
        /// </summary>
        public string GetUserHID()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
            return Convert.ToHexString(hash, 0, 16);
        }

        public string GetHID(HardwareIDGeneratorV3 generator)
        {
            return generator.Generate(Query("Win32_Processor", "ProcessorId")
                .Concat(Query("Win32_BaseBoard", "SerialNumber"))
                .Concat(Query("Win32_BIOS", "SerialNumber")));
        }

        public string GetWindowsVersion() => string.Join(", ", Query("Win32_OperatingSystem", "Caption"));

        public string GetWindowsBuild() => Environment.OSVersion.Version.ToString();

        public string GetDeviceModel() => string.Join(" ", Query("Win32_ComputerSystem", "Manufacturer").Concat(Query("Win32_ComputerSystem", "Model")));

        public string GetProcessorsNames() => string.Join(", ", Query("Win32_Processor", "Name"));

        public string GetRam() => FileSizeHelper.ToString(Query("Win32_ComputerSystem", "TotalPhysicalMemory").Sum(long.Parse));

        public string GetVideos() => string.Join(", ", Query("Win32_VideoController", "Name"));

        public string GetAllResolutions() =>
            string.Join(", ", System.Windows.Forms.Screen.AllScreens.Select(screen => $"{screen.Bounds.Width}x{screen.Bounds.Height}"));

        /// <summary>
        /// The property's values on every instance of the class that has one.
        /// </summary>
        private static List<string> Query(string className, string property)
        {
            var values = new List<string>();
            using var searcher = new ManagementObjectSearcher($"SELECT {property} FROM {className}");
            foreach (ManagementBaseObject instance in searcher.Get())
            {
                using (instance)
                {
                    string value = instance[property]?.ToString()?.Trim();
                    if (!string.IsNullOrEmpty(value))
                    {
                        values.Add(value);
                    }
                }
            }

            return values;
        }
    }
}
