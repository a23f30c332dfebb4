/*
 * Shows a text message, optionally with a bitmap, through the notifier service and hides it after
 * a timeout. The service and the notification object are fetched lazily, and each public call does
 * nothing when no service is registered. Each timed update restarts a single one-shot timer, which
 * posts HideNotification asynchronously. A flag shared under syncObject decides whether that hide
 * removes the notification or only arms the next HideNotification call to do so.
 */
using System;
using System.Drawing;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Runtime;
using Core.Api.Notification;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
  public class NotificationLogic
  {
    private INotification notification;
    private INotifierService notifierService;
    private readonly Bitmap bitmap;
    private System.Threading.Timer timer;
    /// <summary>
    /// When false, the next HideNotification only resets this to true and leaves the message shown.
    /// </summary>
    private bool _hideNotificationImmediatelyOnTimeout;
    private readonly object syncObject;

    public NotificationLogic()
      : this(null)
    {
    }

    public NotificationLogic(Bitmap bitmap)
    {
      // Without globals or on a ClientDesktop terminal the bitmap is kept; otherwise notifications
      // are created without an image.
      if (GlobalsBase.Instance == null || GlobalsBase.Instance.ProjectSettings.TerminalGroup == TerminalGroup.ClientDesktop)
        this.bitmap = bitmap;
      else
        this.bitmap = (Bitmap) null;
      this._hideNotificationImmediatelyOnTimeout = true;
      syncObject = new object();
    }

    protected bool Visible
    {
      get
      {
        if (NotifierService == null)
          return false;
        return NotifierService.Contains(Notification);
      }
      set
      {
        if (NotifierService == null)
          return;
        // Adds or removes only on a change of state, so repeated sets never add the notification
        // twice or remove an absent one.
        if (value && !Visible)
          NotifierService.Add(Notification);
        else
        {
          if (value || !Visible)
            return;
          NotifierService.Remove(Notification);
        }
      }
    }

    protected INotification Notification
    {
      get
      {
        if (notification == null && NotifierService != null)
        {
          notification = NotifierService.CreateNotification();
          notification.AutomaticResizing = true;
          notification.Bitmap = bitmap;
        }
        return notification;
      }
    }

    protected INotifierService NotifierService
    {
      get
      {
        if (notifierService == null)
          notifierService = ServiceContainerCF.GetServiceSafe<INotifierService>();
        return notifierService;
      }
    }

    private bool hideNotificationImmediatelyOnTimeout
    {
      get { return _hideNotificationImmediatelyOnTimeout; }
      set { _hideNotificationImmediatelyOnTimeout = value; }
    }

    public void UpdateNotificationMessage(string message, int timeoutInSeconds, bool timeoutIsMinimumTimeToShow = true)
    {
      // Returns early only when hidden with no text; an empty message on a visible notification
      // still goes through.
      if (!Visible && string.IsNullOrEmpty(message))
        return;
      lock (syncObject)
      {
        hideNotificationImmediatelyOnTimeout = !timeoutIsMinimumTimeToShow;
        // The timer is restarted rather than stacked. For example, a timeout of 5 gives 5000 ms
        // from this call and replaces any pending countdown; period -1 means it fires once.
        if (timer != null)
          timer.Change(timeoutInSeconds*1000, -1);
        else
          timer = new System.Threading.Timer(HideNotificationCallback, null, timeoutInSeconds*1000, -1);
      }
      ShowNotification(message);
    }

    private void HideNotificationCallback(object dummy)
    {
      // Clearing the field makes the next timed update start a fresh timer.
      lock (syncObject)
        timer = null;
      // The hide runs through the application's asynchronous invoke rather than on the timer
      // thread.
      PeldevioApplication.InvokeAsynchronous(new Action(HideNotification));
    }

    public void UpdateNotificationMessage(string message)
    {
      if (!Visible && string.IsNullOrEmpty(message))
        return;
      // Untimed updates make the next HideNotification hide at once, cancelling any minimum
      // display time.
      lock (syncObject)
        hideNotificationImmediatelyOnTimeout = true;
      ShowNotification(message);
    }

    public virtual void ShowNotification(string message)
    {
      if (NotifierService == null)
        return;
      Notification.Message = message;
      Visible = true;
    }

    public virtual void HideNotification()
    {
      lock (syncObject)
      {
        if (NotifierService == null)
          return;
        // With timeoutIsMinimumTimeToShow true, the first hide after the timeout is skipped and
        // only re-arms the flag, so the message stays until a later HideNotification call.
        if (hideNotificationImmediatelyOnTimeout)
        {
          Visible = false;
          Notification.Message = string.Empty;
        }
        else
          hideNotificationImmediatelyOnTimeout = true;
      }
    }

    public virtual void CenterOnScreen()
    {
      if (NotifierService == null)
        return;
      NotifierService.CenterOnScreen();
    }

    public virtual void PlaceInUpperLeftCorner()
    {
      if (NotifierService == null)
        return;
      NotifierService.PlaceInUpperLeftCorner();
    }

    public virtual bool IsCenteredOnScreen
    {
      get
      {
        if (NotifierService == null)
          return false;
        return NotifierService.IsCenteredOnScreen;
      }
    }
  }
}
