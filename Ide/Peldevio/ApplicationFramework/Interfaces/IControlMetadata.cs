using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IControlMetadata
    {
        /// <summary>
        /// The type of the control this is metadata for.
        /// </summary>
        Type ControlType { get; }

        /// <summary>
        /// The type used to create when the control type is not possible to instansiate.
        /// </summary>
        [DefaultValue(null)]
        Type CreateType { get; }

        /// <summary>
        /// The default width of the control.
        /// </summary>
        double DefaultWidth { get; }

        /// <summary>
        /// The default height of the control.
        /// </summary>
        double DefaultHeight { get; }

        /// <summary>
        /// The name of the group that the control will be placed in in the toolbox.
        /// </summary>
        string GroupName { get; }

        /// <summary>
        /// ImageName of the toolbox-image.
        /// </summary>
        [DefaultValue("")]
        string ImageName { get; }

        /// <summary>
        /// The name shown in the toolbox, as opposed to the type name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Location and ImageName default to an empty string and CreateType to null, meaning none
        /// has been set.
        /// </summary>
        [DefaultValue("")]
        string Location { get; }

        /// <summary>
        /// Orders the control within its toolbox group; the default is 0.
        /// </summary>
        [DefaultValue(0)]
        int Priority { get; }
    }
}
