/*
 * Replaces the message box and notifier services with logging versions, so the application can run
 * with no user to answer dialogs. The public constructor wraps a LoggingMessageBoxServiceCF and a
 * LoggedNotifierService in lazy wrappers. During Init, after base.Init, each wrapper's Value is
 * passed to ReplaceService.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Notification;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Notifications;

namespace Peldevio.ApplicationFramework.Tools.Headless
{
    [DependentUpon(typeof(Peldevio.ApplicationFramework.Tools.Messagebox.MessageBoxToolCF))]
    public class HeadlessToolCF : ToolBase
    {
        private readonly ILazy<IMessageBoxServiceCF> _messageBoxServiceCFLazy;
        private readonly ILazy<INotifierService> _notifierServiceLazy;

        public HeadlessToolCF()
            : this(new LazyWrapper<IMessageBoxServiceCF>(() => new LoggingMessageBoxServiceCF()),
                    new LazyWrapper<INotifierService>(() => new LoggedNotifierService()))
        {
        }

        /// <summary>
        /// This constructor is private, so it is reached only through the public constructor's
        /// chaining. It just stores the two wrappers for Init to read.
        /// </summary>
        private HeadlessToolCF(ILazy<IMessageBoxServiceCF> messageBoxServiceCFLazy, ILazy<INotifierService> notifierServiceLazy)
        {
            this._messageBoxServiceCFLazy = messageBoxServiceCFLazy;
            this._notifierServiceLazy = notifierServiceLazy;
        }

        protected override void Init()
        {
            base.Init();
            this.ReplaceService(this._messageBoxServiceCFLazy.Value);
            this.ReplaceService(this._notifierServiceLazy.Value);
            this.Name = "HeadlessTool";
        }
    }
}
