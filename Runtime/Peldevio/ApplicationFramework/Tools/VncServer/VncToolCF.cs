/*
 * Registers a VNC server monitor as a service and turns its session-count changes into an
 * on-screen notification. A nonzero count shows a "client connected" message in the upper left
 * corner, and a count of zero hides it.
 */
using System;
using System.Drawing;
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces.VncServer;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.VncServer
{
  [UsedImplicitly]
  public class VncToolCF : ToolBase
  {
    private readonly LazyCF<NotificationLogic> m_NotificationLogic;

    public VncToolCF()
    {
      Name = "VNC Server";
      m_NotificationLogic = new LazyCF<NotificationLogic>(() => new NotificationLogic((Bitmap) null));
    }

    protected override void RegisterServices()
    {
      base.RegisterServices();

      var vncServerMonitorService = new VncServerMonitor();
      vncServerMonitorService.RemoteSessionCountChanged += OnRemoteConnectionChanged;
      RegisterService<IVncServerMonitorService>(vncServerMonitorService);
    }

    private void OnRemoteConnectionChanged(object sender, Core.Api.Event.EventArgs<int> args)
    {
      // The event is raised from the monitor's reading thread or from a process-exit callback, so
      // the notification work is handed to InvokeAsynchronous instead of running on the raising
      // thread.
      PeldevioApplication.InvokeAsynchronous(() =>
      {
        // Any nonzero count, such as 1 or 3, shows the message; only 0 hides it.
        if (args.Message != 0)
        {
          m_NotificationLogic.Value.PlaceInUpperLeftCorner();
          m_NotificationLogic.Value.UpdateNotificationMessage(TextsCF.VncClientConnected);

          return;
        }

        m_NotificationLogic.Value.HideNotification();
      });
    }
  }
}
