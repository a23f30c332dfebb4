/*
 * Declares an export attribute for classes that records designer settings and copies them into a
 * metadata dictionary. The constructor sets the exported type, the designer type and an optional
 * feature type, and gives every flag its default value. Named arguments can then override the
 * settable properties. AddMetadata overrides the base class member and writes all ten values under
 * keys equal to the property names.
 */
using System;
using System.Collections.Generic;
using Core.Api.DI;
using Core.Utilities.Assertion;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DesignerMetadataAttribute : PeldevioExportAttribute
    {
        public const string LayoutPaneTitleKey = "LayoutPaneTitleKey";
        public const string DesignPaneTitleKey = "DesignPaneTitleKey";
        public const string ScriptPaneTitleKey = "ScriptPaneTitleKey";

        /// <summary>
        /// Leaves FeatureType null.
        /// </summary>
        public DesignerMetadataAttribute(Type exportedType, Type designerType)
            : this(exportedType, designerType, null) {}

        public DesignerMetadataAttribute(Type exportedType, Type designerType, Type featureType)
            : base(exportedType)
        {
            DesignerType = designerType;
            // The default title is the value of the DesignPaneTitleKey constant.
            DesignPaneTitle = DesignPaneTitleKey;
            Deletable = true;
            LoadOnStartup = true;
            AllowMultiple = true;
            AlwaysHidden = false;
            Scriptable = true;
            AllowImport = true;
            FeatureType = featureType;
            SupportsHeadless = true;
        }

        public Type DesignerType { get; private set; }

        public string DesignPaneTitle { get; set; }

        public bool Deletable { get; set; }

        public bool LoadOnStartup { get; set; }

        public bool AllowMultiple { get; set; }

        public bool AlwaysHidden { get; set; }

        public bool Scriptable { get; set; }

        public bool AllowImport { get; set; }

        public Type FeatureType { get; set; }

        public bool SupportsHeadless { get; set; }

        /// <summary>
        /// Values are read at call time, so later property changes do not reach the dictionary. Add
        /// is used rather than the indexer, so with a Dictionary a key that is already present
        /// throws instead of being replaced.
        /// </summary>
        public override void AddMetadata(IDictionary<string, object> metadata)
        {
            Assert.IsNotNull(metadata, "The value cannot be null");

            metadata.Add("DesignerType", DesignerType);
            metadata.Add("DesignPaneTitle", DesignPaneTitle);
            metadata.Add("Deletable", Deletable);
            metadata.Add("LoadOnStartup", LoadOnStartup);
            metadata.Add("AllowMultiple", AllowMultiple);
            metadata.Add("AlwaysHidden", AlwaysHidden);
            metadata.Add("Scriptable", Scriptable);
            metadata.Add("AllowImport", AllowImport);
            metadata.Add("FeatureType", FeatureType);
            metadata.Add("SupportsHeadless", SupportsHeadless);
        }
    }
}
