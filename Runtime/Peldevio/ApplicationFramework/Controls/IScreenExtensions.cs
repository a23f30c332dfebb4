/*
 * Runs alias binding for a screen and turns alias configuration errors into a message to the user,
 * followed by closing the screen's navigation.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Alias;

namespace Peldevio.ApplicationFramework.Controls
{
    public static class IScreenExtensions
    {
        /// <summary>
        /// The message box is shown before navigation closes, with the exception message inserted
        /// into the localized text.
        /// </summary>
        private static void HandleAlias(IScreen screen, ArgumentException exception)
        {
            var messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            messageBoxService.Show(string.Format(TextsCF.AliasUnExpectedErrorInConfiguration, exception.Message));
            screen.CloseNavigation();
        }

        /// <summary>
        /// Only the two alias exception types are caught; any other exception thrown by bindAction
        /// reaches the caller.
        /// </summary>
        public static void BindAliasHandleErrors(this IScreen screen, Action bindAction)
        {
            try
            {
                bindAction();
            }
            catch (AliasArgumentException exception)
            {
                HandleAlias(screen, exception);
            }
            catch (AliasInstanceNameArgumentException exception)
            {
                HandleAlias(screen, exception);
            }
        }
    }
}
