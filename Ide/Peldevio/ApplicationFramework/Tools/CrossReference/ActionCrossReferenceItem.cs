/*
 * Records one screen-action reference on top of the base cross-reference item: which event fires,
 * which action runs and with what parameter. The three values live in plain fields behind virtual
 * properties. XmlSerializer writes those properties as the Event, Action and Param attributes of
 * an ActionItem element. The explicit interface members route back through the same virtual
 * properties, so an override applies on both paths.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    [XmlType("ActionItem")]
    public class ActionCrossReferenceItem : CrossReferenceItem, Interfaces.IActionCrossReferenceItem
    {
        private string eventName;
        private string actionName;
        private string actionParam;

        /// <summary>
        /// Parameterless constructor required for XML serialization
        /// </summary>
        public ActionCrossReferenceItem() {}

        /// <summary>
        /// Target, property and source go to the base item. The event, action and parameter are
        /// assigned through the virtual setters, so a subclass override runs during construction
        /// too.
        /// </summary>
        public ActionCrossReferenceItem(string targetFullName, string targetPropertyName, string sourceFullName, string eventName, string actionName, string actionParam)
            : base(targetFullName, targetPropertyName, sourceFullName)
        {
            EventName = eventName;
            ActionName = actionName;
            ActionParam = actionParam;
        }

        [XmlAttribute(AttributeName = "Event")]
        public virtual string EventName
        {
            get { return eventName; }
            set { eventName = value; }
        }

        [XmlAttribute(AttributeName = "Action")]
        public virtual string ActionName
        {
            get { return actionName; }
            set { actionName = value; }
        }

        [XmlAttribute(AttributeName = "Param")]
        public virtual string ActionParam
        {
            get { return actionParam; }
            set { actionParam = value; }
        }

        public override string ToString()
        {
            // Formats in invariant culture, and argument {2} is always empty. With source S,
            // target T, property P, event Click, action Open and param x, the result is
            // S[T]->[P]-[Event:Click] Action:Open("x").
            return String.Format(CultureInfo.InvariantCulture, "{0}[{1}]->{2}[{3}]-[Event:{4}] Action:{5}(\"{6}\")", SourceFullName, TargetFullName, string.Empty, base.TargetPropertyName, EventName, ActionName, ActionParam);
        }

        #region Explicit implementation
        string Interfaces.IActionCrossReferenceItem.EventName
        {
            [DebuggerStepThrough]
            get { return EventName; }
            [DebuggerStepThrough]
            set { EventName = value; }
        }
        string Interfaces.IActionCrossReferenceItem.ActionName
        {
            [DebuggerStepThrough]
            get { return ActionName; }
            [DebuggerStepThrough]
            set { ActionName = value; }
        }
        string Interfaces.IActionCrossReferenceItem.ActionParam
        {
            [DebuggerStepThrough]
            get { return ActionParam; }
            [DebuggerStepThrough]
            set { ActionParam = value; }
        }
        #endregion Explicit implementation
    }
}
