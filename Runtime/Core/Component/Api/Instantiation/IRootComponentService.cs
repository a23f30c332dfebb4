/*
 * Declares a service contract that builds a RootComponent from a namespace and a name. It raises
 * events that carry a string, a RootComponent or a loading state. The state enum has four distinct
 * values and many alias names.
 */
using System;

namespace Core.Component.Api.Instantiation
{
    #region Using Statements

    using Core.Api.Event;
    using Core.Component.Api.ComponentModel;

    #endregion

    public interface IRootComponentService
    {
        event EventHandler<EventArgs<string>> CreatingComponent;

        event EventHandler<EventArgs<RootComponent>> CreatedComponent;

        RootComponent CreateInstance(string generatedNamespace, string name);

        event EventHandler<EventArgs<ConfigurationLoadingState>> ConfigurationLoading;
    }

    public enum ConfigurationLoadingState
    {
        /// <summary>
        /// Loaded is 0, so it is also default(ConfigurationLoadingState). Starting, Initialized and
        /// Started are 1 to 3.
        /// </summary>
        Loaded,

        Starting,

        Initialized,

        Started,

        // Other names the callers use for the same states.
        ConfigurationLoaded = Loaded,
        InstantiationFinished = Loaded,
        FinishedInstantiation = Loaded,
        FeatureInstantiation = Loaded,
        // The OPC client initializes the controllers on it: the users of Loaded read their tags.
        Initialize = Loaded,
        /// <summary>
        /// Aliases equal their targets, so Config == Starting, and a switch cannot list both as
        /// cases. ToString on such a value may return any one of its names.
        /// </summary>
        Config = Starting,
        LoadingInitialize = Starting,
        Setup = Initialized,
        PersistableInitializationCompleted = Initialized,
        ServicesStarted = Started,
        Finished = Started,
        Complete = Started,
        Completed = Started,
        EndConfigurationLoading = Started,
        Finalize = Started,
        NonBlockingLoadCompleted = Started
    }
}
