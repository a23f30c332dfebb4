/*
 * Tracks communication errors reported per ServerInfoType and shows one non-expired error at a
 * time through the inherited notification methods. UpdateMessage stores or clears entries keyed by
 * info type, records the latest message and time for most types, and then reselects the entry to
 * show. Each entry counts time only while it is the current entry, so its timeout measures time on
 * screen. Expired entries are dropped only when UpdateVisibility runs. Reads and writes of the
 * dictionary are done under a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SystemTag;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
  public class CommErrorInfoLogic : NotificationLogic
  {
    //Specify how long the comm error messages should stay visible.
    private static TimeSpan timeToShow;

    // Multiple overlapping comm errors must be handled simultaneously.
    private readonly Dictionary<ServerInfoType, CommErrorEntry> commErrors;

    private readonly ILazy<IDateTimeEditService> dateTimeEditService;
    /// <summary>
    /// The entry being shown; only the CurrentEntry setter changes it, so timing and notification
    /// stay in step.
    /// </summary>
    private CommErrorEntry currentEntry;
    private bool isCommErrorActive;
    private string latestCommErrorMessage;
    private DateTime latestCommErrorTime;

    public CommErrorInfoLogic(Bitmap bitmap)
      : this(bitmap, ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
    {
    }

    public CommErrorInfoLogic(Bitmap bitmap, ILazy<IDateTimeEditService> dateTimeEditService)
      : base(bitmap)
    {
      this.commErrors = new Dictionary<ServerInfoType, CommErrorEntry>();
      this.dateTimeEditService = dateTimeEditService;
    }

    public static TimeSpan TimeToShow
    {
      get { return timeToShow; }
      set { timeToShow = value; }
    }

    public void UpdateMessage(IDataSourceContainer dataSourceContainer, ServerInfoType infoType, string message)
    {
      // For example, a container named "PLC1" with message "Timeout" gives "PLC1: Timeout".
      string containerMessage = string.Format("{0}: {1}", dataSourceContainer.Name, message);
      switch (infoType)
      {
        // The following cases each remove the entry of a different type rather than storing one
        // for themselves.
        case ServerInfoType.ComErrConnectionTimeOut:
          lock (this.commErrors)
            this.commErrors.Remove(ServerInfoType.FailedAddItems);
          break;
        case ServerInfoType.ComErrLicenseExceeded:
          // Unlike the default case, this does not update the latest message, time or active flag.
          this.GetOrCreateEntry(infoType).Message = containerMessage;
          break;
        case ServerInfoType.ConnectionFailed:
          lock (this.commErrors)
            this.commErrors.Remove(ServerInfoType.ComErrLicenseExceeded);
          break;
        case ServerInfoType.FailedSubscription:
          lock (this.commErrors)
            this.commErrors.Remove(ServerInfoType.FailedAddItemsSync);
          break;
        default:
          // An entry is created even for a null or empty message, holding just the container name
          // and ": ".
          this.GetOrCreateEntry(infoType).Message = containerMessage;
          if (!string.IsNullOrEmpty(message))
          {
            LatestCommErrorTime = dateTimeEditService.Value.LocalTime;
            LatestCommErrorMessage = containerMessage;
            IsCommErrorActive = true;
          }
          break;
      }
      // Reselection runs after every branch, including the ones that only removed an entry.
      this.UpdateCurrentEntry();
    }

    public bool IsCommErrorActive
    {
      get { return isCommErrorActive; }
      set { isCommErrorActive = value; }
    }

    public string LatestCommErrorMessage
    {
      get { return latestCommErrorMessage; }
      private set { latestCommErrorMessage = value; }
    }

    public DateTime LatestCommErrorTime
    {
      get { return latestCommErrorTime; }
      private set { latestCommErrorTime = value; }
    }

    /// <summary>
    /// An existing entry is reused, so replacing its message keeps its accumulated timing.
    /// </summary>
    private CommErrorEntry GetOrCreateEntry(ServerInfoType infoType)
    {
      CommErrorEntry entry;
      lock (this.commErrors)
      {
        if (!this.commErrors.TryGetValue(infoType, out entry))
        {
          entry = this.CreateEntry(infoType);
          this.commErrors.Add(infoType, entry);
        }
      }
      return entry;
    }

    private CommErrorEntry CreateEntry(ServerInfoType infoType)
    {
      switch (infoType)
      {
        case ServerInfoType.FailedAddItems:
        case ServerInfoType.ComErrLicenseExceeded:
        case ServerInfoType.FailedAddItemsSync:
          // TimeSpan.MaxValue can never be exceeded, so these entries outlive UpdateVisibility and
          // go only when a matching UpdateMessage case removes them.
          return new CommErrorEntry(infoType, TimeSpan.MaxValue);
        default:
          return new CommErrorEntry(infoType, TimeToShow);
      }
    }

    private void UpdateCurrentEntry()
    {
      CommErrorEntry entry = this.FindActiveEntry();
      this.CurrentEntry = entry;
    }

    private CommErrorEntry CurrentEntry
    {
      get { return this.currentEntry; }
      set
      {
        // If the notifier is not ready the change is ignored and the old entry stays current until
        // a later update. The comparison uses the overloaded operator, so an entry with the same
        // message and type is not shown again.
        if (!(this.NotifierService.IsReady) || this.currentEntry == value)
          return;
        // Pausing the outgoing entry keeps the time it was hidden from counting toward its
        // timeout.
        if (this.currentEntry != null)
          this.currentEntry.IsTiming = false;
        this.currentEntry = value;
        if (this.currentEntry == null)
        {
          this.HideNotification();
        }
        else
        {
          this.currentEntry.IsTiming = true;
          this.ShowNotification(this.currentEntry.Message);
        }
      }
    }

    /// <summary>
    /// Returns the last non-expired entry the enumeration yields, or null when there is none.
    /// </summary>
    private CommErrorEntry FindActiveEntry()
    {
      lock (this.commErrors)
      {
        CommErrorEntry activeEntry = null;
        foreach (CommErrorEntry entry in this.commErrors.Values)
        {
          if (!entry.IsExpired())
            activeEntry = entry;
        }
        return activeEntry;
      }
    }

    public void UpdateVisibility()
    {
      lock (this.commErrors)
      {
        // Keys are collected first because removing from the dictionary while enumerating its
        // values would throw.
        List<ServerInfoType> list = new List<ServerInfoType>();
        foreach (CommErrorEntry entry in this.commErrors.Values)
        {
          if (entry.IsExpired())
            list.Add(entry.InfoType);
        }
        foreach (ServerInfoType serverInfoType in list)
          this.commErrors.Remove(serverInfoType);
        // Runs inside the lock, which is safe because Monitor locks are reentrant and
        // FindActiveEntry locks the same object.
        this.UpdateCurrentEntry();
      }
    }

    /// <summary>
    /// Read-only system tag definitions for the number of active errors and the error message text.
    /// </summary>
    public static readonly SystemTagInfo CommErrorNbrOfActiveTagInfo = new SystemTagInfo(TextsCF.SystemTagCommunicationErrorsName, "CommErrorNbrOfActive", TextsCF.SystemTagCommunicationErrorsDescription, TextsCF.SystemTagCommunicationCategory, Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BEVT_I2, 1, Core.Api.DataSource.AccessRights.Read, (short)0);
    public static readonly SystemTagInfo CommErrorMessageTagInfo = new SystemTagInfo(TextsCF.SystemTagCommunicationErrorMessageName, "CommErrorMessage", TextsCF.SystemTagCommunicationErrorMessageDescription, TextsCF.SystemTagCommunicationCategory, Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE.BEVT_BSTR, 100, Core.Api.DataSource.AccessRights.Read, String.Empty);

    /// <summary>
    /// Keeps one error's message and how long it has been shown, compared against its timeout.
    /// </summary>
    internal class CommErrorEntry
    {
      private readonly ILazy<IDateTimeEditService> dateTimeEditService;
      private DateTime startTime;
      private TimeSpan elapsedBefore;
      private readonly ServerInfoType infoType;
      private string message;
      private readonly TimeSpan timeout;

      public CommErrorEntry(ServerInfoType infoType, TimeSpan timeout)
        : this(infoType, timeout, ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
      {
      }

      public CommErrorEntry(ServerInfoType infoType, TimeSpan timeout, ILazy<IDateTimeEditService> dateTimeEditService)
      {
        this.infoType = infoType;
        this.timeout = timeout;
        this.dateTimeEditService = dateTimeEditService;
        // DateTime.MinValue serves as the "not timing" marker that IsTiming tests.
        this.startTime = DateTime.MinValue;
      }

      public ServerInfoType InfoType
      {
        get { return infoType; }
      }

      public string Message
      {
        get { return message; }
        set { message = value; }
      }

      public TimeSpan Timeout
      {
        get { return timeout; }
      }

      public bool IsExpired()
      {
        return this.ElapsedTime > this.Timeout;
      }

      private TimeSpan ElapsedTime
      {
        get
        {
          // While paused, only the time stored at the last pause is reported.
          if (!this.IsTiming)
            return this.elapsedBefore;
          try
          {
            // For example, start 10:00:00, elapsedBefore 5 s and now 10:00:03 give 8 s.
            return dateTimeEditService.Value.LocalTime - this.startTime + this.elapsedBefore;
          }
          catch (OverflowException)
          {
            // If the subtraction overflows, the entry reports zero elapsed time and so counts as
            // not expired.
            return TimeSpan.Zero;
          }
        }
      }

      internal bool IsTiming
      {
        get { return this.startTime != DateTime.MinValue; }
        set
        {
          // Setting the same state again is a no-op, so the start time is not reset on a repeated
          // true.
          if (this.IsTiming == value)
            return;
          if (value)
          {
            // Starting only records the current time. Elapsed time is then derived on demand.
            this.startTime = dateTimeEditService.Value.LocalTime;
          }
          else
          {
            // Stopping stores the interval since the start and clears the start time back to the
            // marker.
            this.elapsedBefore = dateTimeEditService.Value.LocalTime - this.startTime;
            this.startTime = DateTime.MinValue;
          }
        }
      }


      #region ========== Equality ==========

      public override int GetHashCode()
      {
        // The message and type hash codes are combined with a bitwise OR.
        return this.Message.GetHashCode() | ((int) this.InfoType).GetHashCode();
      }

      public override bool Equals(object other)
      {
        if (other == null)
        {
          return false;
        }
        // Two entries are equal exactly when their hash codes match.
        return other.GetHashCode() == GetHashCode();
      }

      public static bool operator !=(CommErrorEntry first, CommErrorEntry second)
      {
        return !(first == second);
      }

      public static bool operator ==(CommErrorEntry first, CommErrorEntry second)
      {
        // Casting to object avoids calling this operator recursively; two nulls are equal.
        if ((object) first == null)
        {
          if ((object) second == null)
          {
            return true;
          }
        }
        // Exactly one null is unequal; otherwise the comparison falls to Equals.
        if ((object) first == null || (object) second == null)
        {
          return false;
        }
        return first.Equals(second);
      }

      #endregion

    }

  }
}
