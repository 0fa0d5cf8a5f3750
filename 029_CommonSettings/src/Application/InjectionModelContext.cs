/*
 * Bundles the services and launch flags that injected models share into one object whose
 * properties are all set once in the constructor. Plugin state is read from the plugin helper
 * during construction, so IsPlugin and CurrentPlugin keep the values of that moment, while
 * PluginHelper keeps the live helper.
 */
using Common.Infrastructure.Enums.Plugin;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Events;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings.Trace;

namespace Common.Settings.Application
{
    public class InjectionModelContext
    {
        public IDispatcher Dispatcher { get; }
        public IEventAggregator EventAggregator { get; }
        public IWindowHelper WindowHelper { get; }
        public IPathsProvider PathsProvider { get; }
        public IDebugSettingsProvider DebugSettings { get; }
        public IArgumentsProvider ArgsProvider { get; }
        public IPluginHelper PluginHelper { get; }

        public bool IsPlugin { get; }
        public bool IsProfilePerformance { get; }
        public bool IsCustDev { get; }
        public PluginEnum CurrentPlugin { get; }

        /// <summary>
        /// Dispatcher, event aggregator, window helper and paths provider are checked through
        /// OrThrowIfNull. Debug settings and the arguments provider are stored unchecked and may be
        /// null. pluginHelper is read directly, so it must not be null.
        /// </summary>
        public InjectionModelContext(IDispatcher dispatcher,
            IEventAggregator eventAggregator,
            IWindowHelper windowHelper,
            IPathsProvider pathsProvider,
            IDebugSettingsProvider debugSettings,
            IArgumentsProvider argsProvider,
            IPluginHelper pluginHelper,
            bool isProfilePerformance,
            bool isCustDev
            )
        {
            Dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            EventAggregator = eventAggregator.OrThrowIfNull(nameof(eventAggregator));
            WindowHelper = windowHelper.OrThrowIfNull(nameof(windowHelper));
            PathsProvider = pathsProvider.OrThrowIfNull(nameof(pathsProvider));
            DebugSettings = debugSettings;
            ArgsProvider = argsProvider;
            IsPlugin = pluginHelper.IsPluginMode;
            CurrentPlugin = pluginHelper.CurrentPlugin;
            IsProfilePerformance = isProfilePerformance;
            PluginHelper = pluginHelper;
            IsCustDev = isCustDev;
        }
    }
}
