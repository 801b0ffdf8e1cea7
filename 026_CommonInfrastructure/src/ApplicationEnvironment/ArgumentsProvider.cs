using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// The program's command line (without the program itself) and the switches it carries.
    /// </summary>
    public class ArgumentsProvider : IArgumentsProvider
    {
        public const string CreateDefaultDebugSettingsSwitch = "-create-debug-settings";
        public const string EnsureSingleInstanceSwitch = "-ensure-single-instance";
        public const string ShutdownSwitch = "-shutdown";

        public ArgumentsProvider()
            : this(Environment.GetCommandLineArgs().Skip(1).ToArray())
        {
        }

        public ArgumentsProvider(IReadOnlyCollection<string> args)
        {
            Args = args;
        }

        public IReadOnlyCollection<string> Args { get; }

        public bool CheckCreateDefaultDebugSettings() => HasSwitch(CreateDefaultDebugSettingsSwitch);

        public bool CheckEnsureSingleInstance() => HasSwitch(EnsureSingleInstanceSwitch);

        /// <summary>
        /// True when the program was started only to do its shutdown work (e.g. by the installer).
        /// </summary>
        public bool IsShutdownNeeded() => HasSwitch(ShutdownSwitch);

        private bool HasSwitch(string name) => Args.Any(arg => string.Equals(arg, name, StringComparison.OrdinalIgnoreCase));
    }
}
