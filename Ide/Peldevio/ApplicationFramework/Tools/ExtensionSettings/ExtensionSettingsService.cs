/*
 * Returns the current project's extension settings object of exact type T, creating one through
 * its public parameterless constructor and adding it to the project when none exists. The project
 * manager handle is fetched lazily from the service container on first use and kept for later
 * calls.
 */
using System;
using System.Linq;
using Core.Api.Service;
using Core.Api.Extensions;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ExtensionSettings
{
    public class ExtensionSettingsService : IExtensionSettingsService
    {
        /// <summary>
        /// Null until the first GetExtensionSettings call.
        /// </summary>
        ILazy<IProjectManager> projectManagerServiceLazy;
        public T GetExtensionSettings<T>() where T : IExtensionSettings
        {
            if (projectManagerServiceLazy == null)
            {
                projectManagerServiceLazy = ServiceContainerCF.GetServiceLazy<IProjectManager>();
            }

            var project = projectManagerServiceLazy.Value.Project;
            // Matches on the exact runtime type, so a stored subclass of T is not returned and a
            // new T would be added beside it.
            var existingSettings = project.ExtensionSettings.FirstOrDefault(x => x.GetType() == typeof(T));
            if (existingSettings != null)
            {
                return (T)existingSettings;
            }

            // Needs a public parameterless constructor; without one the invoke is skipped and a
            // default (null for reference types) is returned without being stored.
            var constructor = typeof(T).GetConstructor(new Type[0]);
            var T1 = (T)constructor?.Invoke(new object[0]);
            if (T1 != null)
                project.ExtensionSettings.Add(T1);
            return T1;
        }
    }
}
