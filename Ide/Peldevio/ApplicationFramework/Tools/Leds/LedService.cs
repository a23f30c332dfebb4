/*
 * Provides the names of the project's LEDs through ILedService. The single LedManager is found
 * lazily through the global reference service and then cached. Each LED name is built from the
 * manager's name and the LED's name.
 */
using System.Collections.Generic;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
    /// <summary>
    /// service for leds.
    /// </summary>
    public class LedService : ILedService
    {
        #region Fields

        /// <summary> The led manager.</summary>
        private LedManager ledManager;
        #endregion

        #region Properties

        /// <summary> Gets the led manager.</summary>
        private LedManager LedManager
        {
            get
            {
                // The lookup runs on each access until exactly one manager is found. A missing
                // service, or zero or several managers, returns null without caching, so a later
                // call can still succeed.
                if (this.ledManager == null)
                {
                    var globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService> ();
                    if (globalReferenceService != null)
                    {
                        var ledManagers = globalReferenceService.GetObjects<LedManager>(false);

                        if (ledManagers == null || ledManagers.Length != 1)
                        {
                            return null;
                        }

                        this.ledManager = ledManagers[0];
                    }
                }

                return this.ledManager;
            }
        }

        /// <summary> Gets or sets the led names.</summary>
        protected virtual List<string> LedNames
        {
            get
            {
                // Returns an empty list when no single manager was found.
                var returnedList = new List<string> ();
                if (this.LedManager == null)
                {
                    return returnedList;
                }

                string managerName = this.LedManager.Name;

                foreach ( var led in this.LedManager.Leds )
                {
                    // For a manager named LedManager1 and an LED named Led1, this yields
                    // "LedManager1.Leds[Led1]".
                    string ledName = $"{managerName}.Leds[{led.Name}]";

                    returnedList.Add ( ledName );
                }

                return returnedList;
            }
        }
        #endregion

        #region Explicit ILedService members

        List<string> ILedService.LedNames
        {
            get
            {
                // The explicit member forwards to the protected virtual property, so subclasses
                // can change the list without touching the interface.
                return this.LedNames;
            }
        }
        #endregion
    }
}
