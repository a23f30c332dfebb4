using System;
using System.Collections.Generic;
using Core.Api.DI;
using Core.Utilities.Assertion;

namespace Core.Controls.Api
{
    /// <summary>
    /// Attribute for export and metadata of controls in Starship plugins
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ControlMetadataAttribute : PeldevioExportAttribute
    {
        /// <summary>
        /// Contract name for control exports
        /// </summary>
        public const string UIControlContract = "UI Control";

        /// <summary>
        /// Initializes a new instance of <see cref="ControlMetadataAttribute"/> class.
        /// </summary>
        /// <param name="controlType">Type of control to export</param>
        public ControlMetadataAttribute(Type controlType) : base(UIControlContract)
        {
            // ControlType is stored as given, with no null check; it is published unchanged under
            // the "ControlType" metadata key.
            ControlType = controlType;
            // A null CreateType is still published in the metadata, so readers of that key must
            // accept null.
            CreateType = null;

            // Used only when the configuration gives no size; a new control starts at 100 by 50.
            DefaultWidth = 100;
            DefaultHeight = 50;
            GroupName = String.Empty;
            ImageName = String.Empty;
            DisplayName = String.Empty;
            // Defaults to the largest int, so any control that sets a priority explicitly has a
            // smaller value than one that never did.
            Priority = int.MaxValue;
            IsKeyPanelType = false;
        }
        
        /// <summary>
        /// Gets type of control to export in Starship app
        /// </summary>
        public Type ControlType { get; private set; }

        /// <summary>
        /// Gets or sets type of control to create. Create type is passed to MEF for creation of instance to export.
        /// </summary>
        public Type CreateType { get; set; }

        /// <summary>
        /// Gets or sets default width of control if not specified in configuration
        /// </summary>
        public double DefaultWidth { get; set; }

        /// <summary>
        /// Gets or sets default height of control if not specified in configuration
        /// </summary>
        public double DefaultHeight { get; set; }

        /// <summary>
        /// Gets or sets optional group of control - used to group controls in toolbox palette.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets image name of control - used for icon in toolbox palette.
        /// Image name can contain either system image from the utilities library described by
        /// <see cref="Utilities.Images.ImageInfo"/> or image in plugin assembly.
        /// If image is not specified, default image is used (given by associated Feature).
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// Gets or sets name of control used for display in UI (if it's different from <see cref="Types.Name"/>.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets priority of control. This priority is used by Weaver in various scenarios, i.e.
        /// when redirecting of controls to Implementation is needed.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets type of feature that uses this control.
        /// If not specified, Core will try to determine feature type automatically. If feature type cannot be match, default core feature is used.
        /// </summary>
        public Type FeatureType { get; set; }

        /// <summary>
        /// Gets or sets flag indicating this control is a key panel.
        /// </summary>
        public bool IsKeyPanelType { get; set; }

        /// <summary>
        /// Gets or sets the character of the icon font shown for the control in the toolbox palette.
        /// </summary>
        public string FontIconUniCodeCharacter { get; set; }

        /// <summary>
        /// Adds metadata to exported entry.
        /// </summary>
        /// <param name="metadata">Dictionary of metadata</param>
        public override void AddMetadata(IDictionary<string, object> metadata)
        {
            // Each key is added with Add rather than the indexer, so a dictionary that already
            // holds any of these keys makes this call throw.
            Assert.IsNotNull(metadata);

            metadata.Add("ControlType", ControlType);
            metadata.Add("CreateType", CreateType);
            metadata.Add("DefaultWidth", DefaultWidth);
            metadata.Add("DefaultHeight", DefaultHeight);
            metadata.Add("GroupName", GroupName);
            metadata.Add("ImageName", ImageName);
            metadata.Add("DisplayName", DisplayName);
            metadata.Add("Priority", Priority);
            // FeatureType has no default and is published as null when unset.
            metadata.Add("FeatureType", FeatureType);
            metadata.Add("IsKeyPanelType", IsKeyPanelType);
            metadata.Add("FontIconUniCodeCharacter", FontIconUniCodeCharacter);
        }
    }
}
