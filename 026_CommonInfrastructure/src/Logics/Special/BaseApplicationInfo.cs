using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Logics.Special
{
    /// <summary>
    /// What describes the running product: its name, version and how it was installed. Each
    /// product supplies its licensing name, bundle, identifier and type.
    /// </summary>
    public abstract class BaseApplicationInfo : IApplicationInfo, IApplicationSetInfo
    {
        /// <summary>
        /// The code GetCurrentPackageFullName returns when the process has no package identity.
        /// </summary>
        private const int AppModelErrorNoPackage = 15700;
        private readonly IPathsProvider _pathsProvider;
        private readonly Version _version = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0);

        protected BaseApplicationInfo(IPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        public abstract string AppNameLicensing { get; }

        public abstract BundleIdEnum BundleId { get; }

        public abstract ApplicationIDEnum ApplicationID { get; }

        public abstract ApplicationTypeEnum ApplicationType { get; }

        public abstract int DefaultPresetGroupId { get; }

        public string AppName => _pathsProvider.GetApplicationDataFolderName();

        public string AppVersionFull => _version.ToString();

        public string AppVersionShort => $"{_version.Major}.{_version.Minor}";

        public virtual bool IsChineseVersion => false;

        /// <summary>
        /// True when the program runs as an installed store package.
        /// </summary>
        public bool IsWindowsStore
        {
            get
            {
                // The package call does not exist in kernel32 before Windows 8, so it is not made
                // there.
                if (!OperatingSystem.IsWindowsVersionAtLeast(8))
                {
                    return false;
                }

                // A zero length with a null buffer only asks whether a package exists. Any result
                // other than the no-package code, including a too-small-buffer result, counts as
                // packaged.
                int length = 0;
                return GetCurrentPackageFullName(ref length, null) != AppModelErrorNoPackage;
            }
        }

        public string MiplStateVersion { get; private set; }

        public void SetMiplStateVersion(string miplStateVersion)
        {
            MiplStateVersion = miplStateVersion;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, char[] packageFullName);
    }
}
