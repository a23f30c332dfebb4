/*
 * Adds script event handlers for a global data item to the script of the project's configured
 * screen. The screen item is found through the project item finder, and its script text is loaded
 * into a ScriptHelper for class "Screen". Each event info gets a generated handler method; when
 * the method is created, the event is hooked to the item through the designer's
 * IScriptEventService. The edited text is written back only after all events are processed; an
 * exception skips that write and is logged once per event info instead.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Peldevio.ApplicationFramework.Resources.Configuration;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Collections.Concurrent;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// Interlinks global types of data items with their script files.
    /// </summary>
    class GlobalDataItemScriptHelper : IGlobalDataItemScriptHelper
    {
        private readonly ILazy<IProjectItemFinder> _projectItemFinderLazy;
        private readonly IConversionLogger _logger;

        /// <summary>
        /// Resolves the project item finder lazily but fetches the converter manager and its import
        /// logger right away, so the converter manager must be resolvable when this helper is
        /// created.
        /// </summary>
        public GlobalDataItemScriptHelper() :
            this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(), ServiceContainerCF.GetService<IConverterManager>().ImportLogger)
        {
        }

        /// <summary>
        /// Stores the collaborators; the finder is not used until Screen is first read.
        /// </summary>
        private GlobalDataItemScriptHelper(ILazy<IProjectItemFinder> projectItemFinderLazy, IConversionLogger logger)
        {
            _projectItemFinderLazy = projectItemFinderLazy;
            _logger = logger;
        }

        /// <summary>
        /// Looks the screen up again on every access. First throws if no root component has the
        /// configured screen name, and the catch in HandleGlobalDataItemScriptEventInfos then logs that as errors.
        /// </summary>
        private IDesignerProjectItem Screen =>
            _projectItemFinderLazy.Value.GetProjectItems(typeof(Core.Component.Api.ComponentModel.RootComponent)).First(x => x.BaseName == ComponentConfiguration.ScreenName);

        void IGlobalDataItemScriptHelper.HandleGlobalDataItemScriptEventInfos(IGlobalDataItem globalDataItem, IList<GlobalDataItemScriptEventInfo> globalDataScriptEvents)
        {
            // An empty list returns before the screen lookup, so no error is logged even if no
            // screen exists; a null list throws here, outside the try.
            if (!globalDataScriptEvents.Any())
            {
                return;
            }

            try
            {
                var screen = Screen;
                // If the host has no IScriptEventService, the cast yields null and the first
                // GetEventDescriptor call throws, which the catch below logs.
                var scriptService = screen.DesignerHost.GetService(typeof(IScriptEventService)) as IScriptEventService;
                var scriptHelper = new ScriptHelper(className: "Screen", body: screen.DesignerDocument.ScriptText);

                HookupScriptEvents(globalDataItem, globalDataScriptEvents, scriptService, scriptHelper);

                // Reached only if every event was processed without an exception.
                screen.DesignerDocument.ScriptText = scriptHelper.ScriptText;
            }
            catch (Exception ex)
            {
                // Logs one error per event, each built from that event's ErrorMessage and the
                // exception's message, because the event that failed is not recorded.
                foreach (var scriptEventInfo in globalDataScriptEvents)
                {
                    _logger.LogError(string.Format(TextsIde.FailedToSetScriptEvents, scriptEventInfo.ErrorMessage, ex.Message));
                }
            }
        }

        private void HookupScriptEvents(IGlobalDataItem globalDataItem, IEnumerable<GlobalDataItemScriptEventInfo> globalDataScriptEvents, IScriptEventService scriptService, ScriptHelper scriptHelper)
        {
            foreach (var scriptEventInfo in globalDataScriptEvents)
            {
                var eventDescriptor = scriptService.GetEventDescriptor(globalDataItem, scriptEventInfo.EventName);
                // A false result from AddEventHandler leaves the event unhooked and logs an error
                // naming the method; the remaining events are still processed.
                if (scriptHelper.AddEventHandler(eventDescriptor, scriptEventInfo.MethodName, scriptEventInfo.Body))
                {
                    scriptService.HookupEvent(globalDataItem, scriptEventInfo.EventName, scriptEventInfo.MethodName);
                }
                else
                {
                    _logger.LogError(string.Format(TextsIde.TagEventHandlerAlreadyExists, scriptEventInfo.ErrorMessage, scriptEventInfo.MethodName));
                }
            }
        }
    }
}
