/*
 * Bundles the services and flags that the program's start creates into one get-only object that
 * injection models receive. The constructor stores each argument as a get-only property, so the
 * references cannot change afterwards. The plugin-related properties at the end are not stored but
 * read from the plugin helper.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings.Trace;
using Common.UI.Helpers;
using Prism.Events;

namespace Common.Settings.Application
{
    /// <summary>
    /// What the program's start hands to the injection models that fill its container.
    /// </summary>
    public class InjectionModelContext
    {
        /// <summary>
        /// Nothing is checked or copied; each argument is kept as passed, nulls included.
        /// </summary>
        public InjectionModelContext(IDispatcher dispatcher, IEventAggregator eventAggregator, WindowBaseHelper windowHelper,
            IPathsProvider pathsProvider, DebugSettingsProvider debugSettingsProvider, ArgumentsProvider argumentsProvider,
            IPluginHelper pluginHelper, bool isProfilePerformance, bool isCustDev)
        {
            Dispatcher = dispatcher;
            EventAggregator = eventAggregator;
            WindowHelper = windowHelper;
            PathsProvider = pathsProvider;
            DebugSettingsProvider = debugSettingsProvider;
            ArgumentsProvider = argumentsProvider;
            PluginHelper = pluginHelper;
            IsProfilePerformance = isProfilePerformance;
            IsCustDev = isCustDev;
        }

        public IDispatcher Dispatcher { get; }

        public IEventAggregator EventAggregator { get; }

        public WindowBaseHelper WindowHelper { get; }

        public IPathsProvider PathsProvider { get; }

        public DebugSettingsProvider DebugSettingsProvider { get; }

        public ArgumentsProvider ArgumentsProvider { get; }

        public IPluginHelper PluginHelper { get; }

        public bool IsProfilePerformance { get; }

        public bool IsCustDev { get; }

        /// <summary>
        /// Both are evaluated on every access through PluginHelper, so they report what the helper
        /// returns at that moment rather than a value taken at construction.
        /// </summary>
        public bool IsPlugin => PluginHelper.IsPluginMode;

        public Common.Infrastructure.Enums.Plugin.PluginEnum CurrentPlugin => PluginHelper.CurrentPlugin;
    }
}
