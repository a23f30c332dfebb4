/*
 * Registers two services lazily, so each is constructed only when first requested: the object
 * notification service receives this tool's service provider, and the dependency property change
 * service is created without arguments.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ObjectNotification
{
    /// <summary>
    /// Tool für Objektbenachrichtigungen und Eigenschaftsänderungsbenachrichtigungen
    /// </summary>
    [PeldevioTool]
	public class ObjectNotificationTool : ToolBaseIde
	{
        #region IToolBase

        protected override void RegisterServices()
        {
            RegisterServiceLazy<IObjectNotificationService>(
                () => new ObjectNotificationService(GetServiceProvider()));

            RegisterServiceLazy<IDependencyPropertyChangedService>(
                () => new DependencyPropertyChangedService());
        }

        #endregion IToolBase
    }
}
