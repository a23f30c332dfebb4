/*
 * Answers message box requests without showing anything: each call is logged as a warning and a
 * dialog result is returned at once. Every interface overload forwards to one private Show. Show
 * drops the icon and default-button arguments and uses the caller's default result when one is
 * given, otherwise a fixed choice per button set. The two overloads that take a callback log with
 * the Ok style and then invoke the callback straight away, ignoring the timeout flags. The Shown
 * and Closed events accept and discard handlers, so subscribers are never notified.
 */
using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using System;

namespace Peldevio.ApplicationFramework.Tools.Headless
{
    public class LoggingMessageBoxServiceCF : IMessageBoxServiceCF
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LoggingMessageBoxServiceCF));

        PeldevioDialogResult IMessageBoxServiceCF.Show(string message)
        {
            return Show(message);
        }

        PeldevioDialogResult IMessageBoxServiceCF.Show(string message, string title)
        {
            return Show(message, title);
        }

        PeldevioDialogResult IMessageBoxServiceCF.Show(string message, string title, PeldevioMessageBoxButtons style, PeldevioDialogResult defaultResult)
        {
            return Show(message, title, style, defaultResult);
        }

        PeldevioDialogResult IMessageBoxServiceCF.Show(string message, string title, PeldevioMessageBoxButtons style, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultResult)
        {
            return Show(message, title, style, defaultResult);
        }

        PeldevioDialogResult IMessageBoxServiceCF.Show(string message, string title, PeldevioMessageBoxButtons style, PeldevioMessageBoxIcon icon, PeldevioMessageBoxDefaultButton defaultButton, PeldevioDialogResult defaultResult)
        {
            return Show(message, title, style, defaultResult);
        }

        void IMessageBoxServiceCF.Show(string message, string title, bool timeout, Action action)
        {
            Show(message, title);
            // A null callback is skipped. Otherwise the callback runs synchronously on the calling
            // thread, after the log line is written.
            action?.Invoke();
        }

        void IMessageBoxServiceCF.Show(string message, string title, bool hasTimeout, bool timeout, Action action)
        {
            Show(message, title);
            action?.Invoke();
        }

        event EventHandler IMessageBoxServiceCF.Shown
        {
            add { }
            remove { }
        }

        event EventHandler IMessageBoxServiceCF.Closed
        {
            add { }
            remove { }
        }

        /// <summary>
        /// An explicit defaultResult wins even when it is not one of the style's buttons. For
        /// example, YesNo with defaultResult Ok returns Ok, and the log shows Button=YN, result=Ok.
        /// </summary>
        private static PeldevioDialogResult Show(string message, string title = "", PeldevioMessageBoxButtons style = PeldevioMessageBoxButtons.Ok, PeldevioDialogResult? defaultResult = null)
        {
            var result = defaultResult ?? GetDefaultResult(style);
            Log.Warn($"Get MessageBox (signed in headless mode): Message={message}, Title={title}, Button={GetSuffix(style)}, result={result}");

            return result;
        }

        /// <summary>
        /// For example, YesNoCancel and RetryCancel give Cancel, YesNo gives No, and
        /// AbortRetryIgnore gives Ignore. Ok and any unlisted value fall through to Ok.
        /// </summary>
        private static PeldevioDialogResult GetDefaultResult(PeldevioMessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case PeldevioMessageBoxButtons.OkCancel:
                    return PeldevioDialogResult.Cancel;

                case PeldevioMessageBoxButtons.YesNo:
                    return PeldevioDialogResult.No;

                case PeldevioMessageBoxButtons.YesNoCancel:
                    return PeldevioDialogResult.Cancel;

                case PeldevioMessageBoxButtons.RetryCancel:
                    return PeldevioDialogResult.Cancel;

                case PeldevioMessageBoxButtons.AbortRetryIgnore:
                    return PeldevioDialogResult.Ignore;
            }

            return PeldevioDialogResult.Ok;
        }

        /// <summary>
        /// Gives a short tag for the log line made from the buttons' initials. For example,
        /// YesNoCancel logs as YNC, while Ok and any unlisted value log as O.
        /// </summary>
        private static string GetSuffix(PeldevioMessageBoxButtons style)
        {
            switch (style)
            {
                case PeldevioMessageBoxButtons.AbortRetryIgnore: return "ARI";
                case PeldevioMessageBoxButtons.OkCancel: return "OC";
                case PeldevioMessageBoxButtons.RetryCancel: return "RC";
                case PeldevioMessageBoxButtons.YesNo: return "YN";
                case PeldevioMessageBoxButtons.YesNoCancel: return "YNC";
            }
            return "O";
        }
    }
}
