using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IActionMethodInfo
    {
        #region Public Properties

        string Name { get; set; }
        /// <summary>
        /// Together with the object name, path and provider, this says where the action's target
        /// object is found.
        /// </summary>
        ReferenceType ReferenceType { get; set; }
        string ObjectParentName { get; set; }
        string ObjectName { get; set; }
        string ObjectPath { get; set; }
        string ObjectPathProvider { get; set; }
        string EventName { get; set; }
        /// <summary>
        /// Read-only; it is derived from the other members.
        /// </summary>
        string EventDeclaration { get; }
        ActionParameterInfoList ActionParameterInfo { get; set; }
        bool IsValid { get; }
        /// <summary>
        /// Controls whether explicit runtime audit trail messages should be logged in addition to implicitly generated ones.
        /// </summary>
        /// <example>
        /// If the action script internally already ensures that an audit trail message is logged under all circumstances,
        /// it should not be marked as explicit audit trail and script execution will take care of only creating the explicit audit trail.
        /// </example>
        /// <example>
        /// If the action script internally does not ensure that an audit trail message is logged properly,
        /// it should be marked explicit audit trail and script execution will take care of creating an appropriate implicit standard
        /// audit trail message.
        /// </example>
        bool ExplicitAuditTrail { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Unlike IsValid, this checks only whether the referenced object can be resolved.
        /// </summary>
        bool IsActionReferenceObjectValid();
        void AddActionParameter(IActionParameterInfo parameterInfo);

        #endregion

        /// <summary>
        /// Whether the action method is reached through the async code prefix in the generated code.
        /// </summary>
        bool IsAsync { get; }
    }
}
