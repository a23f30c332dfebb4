/*
 * Opens screens by numeric ID using the list read from the screen ID XML file. ScreenIDs loads
 * that list once and caches it. OpenScreenByID moves itself to the UI thread, checks that the ID
 * exists, turns the matching screen name into a path, fetches the IScreen from the global
 * reference service and shows it. The value -1 means "no screen": ParseScreenIDValueToTagValue
 * maps null to it and OpenScreenByID ignores it silently.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class ScreenIDService : IScreenIDService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ScreenIDService));
        /// <summary>
        /// Null until first read, then kept for the lifetime of the service; edits to the file are
        /// not reloaded.
        /// </summary>
        private IList<ScreenIDInformation> screenIds;
        private NotificationLogic notificationLogic;

        private readonly ScreenIDXmlFileReader screenIdXmlFileReader;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;

        public ScreenIDService()
            : this(new ScreenIDXmlFileReader(), ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>()) { }

        public ScreenIDService(ScreenIDXmlFileReader screenIdXmlFileReader, ILazy<IGlobalReferenceService> globalReferenceService)
        {
            this.screenIdXmlFileReader = screenIdXmlFileReader;
            this.globalReferenceService = globalReferenceService;
        }

        protected NotificationLogic NotificationLogic => this.notificationLogic ?? (this.notificationLogic = new NotificationLogic(null));

        public IEnumerable<ScreenIDInformation> ScreenIDs
        {
            get
            {
                if (this.screenIds == null)
                {
                    // A missing file yields an empty list that stays cached; an invalid file
                    // throws ApplicationException from the reader.
                    this.screenIds = this.screenIdXmlFileReader.Load().ToList();
                }

                return this.screenIds;
            }
        }

        /// <summary>
        /// The ushort ID and the short argument are both widened to int, so negative arguments
        /// never match and IDs above 32767 cannot be reached.
        /// </summary>
        private bool ScreenIdExists(short screenId) => this.ScreenIDs.Select(s => s.ScreenId).Any(i => i == screenId);

        protected virtual short ParseScreenIDValueToTagValue(short? value) => !value.HasValue ? (short)-1 : value.Value;

        protected virtual void OpenScreenByID(short screenId)
        {
            // Re-posts the same call asynchronously to the UI thread and returns at once, so
            // callers on other threads do not wait for the screen to open.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous<short>(this.OpenScreenByID, screenId);
                return;
            }

            if (!this.ScreenIdExists(screenId))
            {
                if (screenId == -1)
                {
                    return;
                }

                log.Info($"Screen with ID {screenId} does not exist");
                // The message is shown and then HideNotification is called straight away.
                this.NotificationLogic.UpdateNotificationMessage(string.Format(TextsCF.ScreenWithIdNotFound.GetTranslation(), screenId), 5, true);
                this.NotificationLogic.HideNotification();
                return;
            }

            // Reads the field directly because the ScreenIdExists call above has already filled
            // it. SingleOrDefault throws if the file lists the same ID twice.
            var screenInformation = this.screenIds.SingleOrDefault(screen => screen.ScreenId == screenId);
            var path = ScreenPathHelper.GetPath(screenInformation.ScreenName);
            var screen = this.globalReferenceService.Value.GetObject<IScreen>(path);

            // An ID can exist in the file while no screen object is found at its path; this is
            // logged and nothing is shown.
            if (screen == null)
            {
                log.Warn($"Screen with ID {screenId} was unable to load appropriate information from the database.");
                return;
            }

            screen.Show();
        }

        void IScreenIDService.OpenScreenByID(short screenId)
        {
            this.OpenScreenByID(screenId);
        }

        bool IScreenIDService.ScreenIdExists(short screenId)
        {
            return this.ScreenIdExists(screenId);
        }

        short IScreenIDService.ParseScreenIDValueToTagValue(short? value)
        {
            return this.ParseScreenIDValueToTagValue(value);
        }
    }
}
