namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Tells the designer that project objects changed, at once or delayed.
    /// </summary>
    public interface IObjectNotificationService
    {
        event ObjectChangedEventHandler ObjectChanged;

        event ObjectChangedEventHandler DelayedObjectChanged;

        event ObjectChangedEventHandler DelayedObjectChangedOnIdle;

        event ObjectChangedEventHandler DelayedObjectChangedOnSelectionChanged;

        void NotifyObjectChanged(bool onlyModifiedObjects);
    }
}
