/*
 * Creates root components by reflection from generated types in the hosting application's assembly
 * and registers a path lookup index for each with the global reference service. It then drives
 * startup and shutdown of the objects that service returns. LoadConfig runs the instantiation
 * loop, which raises CreatingComponent before each name, CreatedComponent for each created
 * instance and ConfigurationLoaded at the end. Start calls Init on every IStartup and then Run on
 * every IStartup, firing Config, Setup and ServicesStarted around those passes. Stop calls Stop on
 * every IStoppable, and stopwatch timings are recorded around each phase.
 */
#region using directive

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Core.Api.Application;
using Core.Api.Event;
using Core.Api.GlobalReference;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Measurement;

using log4net;

#endregion using directive

namespace Core.Component.Engine.Instantiation
{
    internal sealed class RootComponentService : IRootComponentServiceSetup
    {
        public RootComponentService()
        {
            // Both services are resolved lazily, so they need to exist only when first used, not
            // when this service is constructed.
            m_GlobalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
            m_CoreApplication = ServiceContainerCF.GetServiceLazy<ICoreApplication>();
        }

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. The closing
        /// ConfigurationLoaded event and timing report happen only after the last name has been
        /// consumed.
        /// </summary>
        private IEnumerable<RootComponent> Instanciate(string generatedNamespace, string[] objectNames)
        {
            StopWatchCF.CheckFlag = StopWatchCF.Flags.ServiceLoading;
            StopWatchCF.SetTimestamp("Instantiate", "CreateInstance", "TotalTime");
            
            foreach (string name in objectNames)
            {
                BeforeInstanceCreated.Fire(this, new EventArgs<string>(name));

                RootComponent instance = CreateInstance(generatedNamespace, name);
                // A name whose type declines instantiation gives null here. It has still raised
                // BeforeInstanceCreated, but it is neither announced nor yielded.
                if (instance != null)
                {
                    InstanceCreated.Fire(this, new EventArgs<RootComponent>(instance));
                    yield return instance;
                }
            }

            ConfigurationLoading.Fire(this, new EventArgs<ConfigurationLoadingState>(ConfigurationLoadingState.ConfigurationLoaded));
            
            StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "CreateInstance", "TotalTime");
            StopWatchCF.CheckFlag = StopWatchCF.Flags.None;
        }

        private RootComponent CreateInstance(string generatedNamespace, string name)
        {
            // The previous flag is restored at the end, so a call from inside the instantiation
            // loop does not clear the loop's ServiceLoading flag.
            StopWatchCF.Flags previousFlag = StopWatchCF.CheckFlag;
            StopWatchCF.CheckFlag = StopWatchCF.Flags.ServiceLoading;
            StopWatchCF.SetTimestamp("Instantiate", "CreateInstance", name);

            Type instanceType = GetTypeFromObjectName(generatedNamespace, name);

            RootComponent instance = null;
            if (ShouldCreateInstance(instanceType, name))
            {
                instance = CreateInstance(instanceType);
                // The index is registered right after construction, before CreatedComponent is
                // raised for the instance.
                RegisterPathLookupIndex(name, instance);
            }

            StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "CreateInstance", name);
            StopWatchCF.CheckFlag = previousFlag;

            return instance;
        }

        /// <summary>
        /// Creation is the default. It is skipped only when the type, or a base type, carries the
        /// attribute with a condition type whose instance is not an
        /// IDesignerRuntimeInstantiationCondition or reports the name as not fulfilled. The
        /// condition is built with its parameterless constructor.
        /// </summary>
        private static bool ShouldCreateInstance(Type instanceType, string objectName)
        {
            var attribute = instanceType.GetCustomAttributes(typeof(DesignerRuntimeInstantiationAttribute), true).FirstOrDefault() as DesignerRuntimeInstantiationAttribute;
            if (attribute == null)
            {
                return true;
            }

            Type conditionType = attribute.InstantiationConditionType;
            if (conditionType == null)
            {
                return true;
            }

            var condition = Activator.CreateInstance(conditionType) as IDesignerRuntimeInstantiationCondition;

            return condition != null && condition.IsFulfilled(objectName);
        }

        private void RegisterPathLookupIndex(string name, RootComponent instance)
        {
            // A component that provides its own index receives the default one to build on. A null
            // result from Provide, or no provider at all, leaves the default index in place.
            var provider = instance as IRootComponentPathLookupIndexProvider;
            IPathLookupIndex creatorPathLookupIndex = CreateDefaultPathLookupIndex(name, instance);
            IPathLookupIndex index = ((provider != null) ? provider.Provide(name, creatorPathLookupIndex) : null) ?? creatorPathLookupIndex;

            m_GlobalReferenceService.Value.RegisterPathLookupIndex(index);
        }

        private static IPathLookupIndex CreateDefaultPathLookupIndex(string name, RootComponent instance)
        {
            return new RootComponentPathLookupIndex(name, instance);
        }

        /// <summary>
        /// Activator.CreateInstance wraps constructor exceptions, so a shutdown request thrown by a
        /// constructor arrives as the inner exception and is rethrown unwrapped. Any other failure,
        /// including a type that is not a RootComponent, becomes an ApplicationException naming the
        /// type.
        /// </summary>
        private static RootComponent CreateInstance(Type instanceType)
        {
            try
            {
                return (RootComponent) Activator.CreateInstance(instanceType);
            }
            catch (ControlledRequestForShutdownException)
            {
                throw;
            }
            catch (Exception exception)
            {
                if (exception.InnerException is ControlledRequestForShutdownException)
                {
                    throw exception.InnerException;
                }

                throw new ApplicationException(
                    StringExtensions.CurrentCultureFormat("Could not create a project object '{0}'!\r\n{1}", instanceType.Name, exception.Message),
                    exception);
            }
        }

        private Type GetTypeFromObjectName(string generatedNamespace, string objectName)
        {
            // The assembly is loaded from StartupPath combined with HostingApplication on every
            // call. The type is looked up as namespace dot name, so "Gen" and "Main" give
            // "Gen.Main", and Assembly.GetType returns null when no such type exists.
            Assembly assembly = Assembly.LoadFrom(Path.Combine(m_CoreApplication.Value.StartupPath, m_CoreApplication.Value.HostingApplication));
            string typeName = StringExtensions.CurrentCultureFormat("{0}.{1}", generatedNamespace, objectName);
            return assembly.GetType(typeName);
        }

        #region IRootComponentService Members

        event EventHandler<EventArgs<RootComponent>> IRootComponentService.CreatedComponent
        {
            add
            {
                InstanceCreated += value;
            }
            remove
            {
                InstanceCreated -= value;
            }
        }

        /// <summary>
        /// Creates a single component outside LoadConfig, so no BeforeInstanceCreated,
        /// CreatedComponent or ConfigurationLoading event is raised for it.
        /// </summary>
        RootComponent IRootComponentService.CreateInstance(string generatedNamespace, string name)
        {
            return CreateInstance(generatedNamespace, name);
        }

        #endregion IRootComponentService Members

        #region IRootComponentServiceSetup Members

        IEnumerable<RootComponent> IRootComponentServiceSetup.LoadConfig(string generatedNamespace, string[] names)
        {
            // ToArray forces the whole iterator to run, so every component is created and
            // registered and ConfigurationLoaded has fired before this returns.
            return Instanciate(generatedNamespace, names).ToArray();
        }

        void IRootComponentServiceSetup.Start()
        {
            Start();
        }

        void IRootComponentServiceSetup.Stop()
        {
            Stop();
        }

        #endregion IRootComponentServiceSetup Members

        /// <summary>
        /// Every IStartup gets Init before any gets Run, so Run code can count on every object
        /// having finished Init.
        /// </summary>
        private void Start()
        {
            ConfigurationLoading.Fire(this, new EventArgs<ConfigurationLoadingState>(ConfigurationLoadingState.Config));

            StopWatchCF.CheckFlag = StopWatchCF.Flags.ServiceLoading;
            StopWatchCF.SetTimestamp("Instantiate", "Init()", "TotalTime");
            Init();
            ConfigurationLoading.Fire(this, new EventArgs<ConfigurationLoadingState>(ConfigurationLoadingState.Setup));
            StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "Init()", "TotalTime");

            StopWatchCF.SetTimestamp("Instantiate", "Started()", "TotalTime");
            Run();
            ConfigurationLoading.Fire(this, new EventArgs<ConfigurationLoadingState>(ConfigurationLoadingState.ServicesStarted));
            StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "Started()", "TotalTime");
            StopWatchCF.CheckFlag = StopWatchCF.Flags.None;    
        }

        private void Stop()
        {
            // Unlike Start, stopping raises no ConfigurationLoading event.
            foreach (var stoppable in m_GlobalReferenceService.Value.GetObjects<IStoppable>(true))
            {
                StopWatchCF.SetTimestamp("Instantiate", "stoppable.Stop()", stoppable.GetType().FullName);
                stoppable.Stop();
                StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "stoppable.Stop()", stoppable.GetType().FullName);
            }
        }

        private void Init()
        {
            foreach (var startup in m_GlobalReferenceService.Value.GetObjects<IStartup>(true))
            {
                StopWatchCF.SetTimestamp("Instantiate", "startup.Init()", startup.GetType().FullName);
                startup.Init();
                StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "startup.Init()", startup.GetType().FullName);
            }
        }

        private void Run()
        {
            foreach (var startup in m_GlobalReferenceService.Value.GetObjects<IStartup>(true))
            {
                // Run timings are recorded under the "startup.Started()" label, matching the
                // "Started()" phase label used in Start.
                StopWatchCF.SetTimestamp("Instantiate", "startup.Started()", startup.GetType().FullName);
                startup.Run();
                StopWatchCF.ReportAndRemoveTimestamp("Instantiate", "startup.Started()", startup.GetType().FullName);
            }
        }

        /// <summary>
        /// Raised with the object name before its type is resolved, so subscribers also see names
        /// that end up not being created.
        /// </summary>
        private event EventHandler<EventArgs<string>> BeforeInstanceCreated;
        event EventHandler<EventArgs<string>> IRootComponentService.CreatingComponent
        {
            add
            {
                BeforeInstanceCreated += value;
            }
            remove
            {
                BeforeInstanceCreated -= value;
            }
        }

        private event EventHandler<EventArgs<RootComponent>> InstanceCreated;

        private event EventHandler<EventArgs<ConfigurationLoadingState>> ConfigurationLoading;
        event EventHandler<EventArgs<ConfigurationLoadingState>> IRootComponentService.ConfigurationLoading
        {
            add
            {
                ConfigurationLoading += value;
            }
            remove
            {
                ConfigurationLoading -= value;
            }
        }

        private readonly ILazy<IGlobalReferenceService> m_GlobalReferenceService;
        private readonly ILazy<ICoreApplication> m_CoreApplication;
    }
}

/* RootComponentService.cs */
