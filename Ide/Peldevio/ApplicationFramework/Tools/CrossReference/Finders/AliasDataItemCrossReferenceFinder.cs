using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System;
using System.Drawing.Design;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// A cross reference finder for the alias values of a screen
    /// </summary>
    public class AliasDataItemCrossReferenceFinder : CrossReferenceFinder
    {
        /// <summary>
        /// Initializes an instance of the <see cref="AliasDataItemCrossReferenceFinder"/> type
        /// </summary>
        public AliasDataItemCrossReferenceFinder()
            : base(CrossReferenceTypes.GlobalData.ToString())
        {
        }

        /// <summary>
        /// Finds references for the alias values of a screen
        /// </summary>
        /// <param name="storageContainer">The container to store the references to</param>
        /// <param name="target">The target to find references to</param>
        /// <param name="actionToPerform">An action to perform for each reference</param>
        public override void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature storageContainer,
            object target,
            Action<TTarget, string, TSource> actionToPerform)
        {
            // Targets other than screen alias descriptors are ignored.
            var alias = target as ScreenDesignerProjectItem.AliasDescriptor;

            if (alias == null)
            {
                return;
            }

            var instances = alias.AliasConfiguration.GetAllInstances();

            for (var i = 0; i < instances.Length; i++)
            {
                var instance = instances[i];

                // Default values are reported for the dataset instance but skipped for every other
                // instance.
                var isDatasetInstance = instance.Name == DatasetInstanceFeature.InstanceName;
                foreach (var value in instance.Values)
                {
                    this.FindAlias(storageContainer,
                                   alias.OwnerScreenName,
                                   instance,
                                   value,
                                   actionToPerform,
                                   isDatasetInstance == false);
                }
            }
        }

        /// <summary>
        /// Finds an alias and adds it to the storage
        /// </summary>
        /// <typeparam name="T0">The type of the target received by the <see cref="actionToPerform"/></typeparam>
        /// <typeparam name="T1">The type of source received by the <see cref="actionToPerform"/></typeparam>
        /// <param name="storageContainer">The container to store the references to</param>
        /// <param name="screenName">The full name of the screen</param>
        /// <param name="alias">The alias instance to find</param>
        /// <param name="aliasValue">The current value update in the instance</param>
        /// <param name="actionToPerform">An action to perform for each reference</param>
        /// <param name="skipDefaultValue">If a default alias value should be skipped or not</param>
        private void FindAlias<T0, T1>(ICrossReferenceContainerSignature storageContainer,
                                       string screenName,
                                       AliasInstance alias,
                                       AliasValue aliasValue,
                                       Action<T0, string, T1> actionToPerform,
                                       bool skipDefaultValue)
        {
            // Empty values point to no item and are never recorded.
            if (string.IsNullOrEmpty(aliasValue.Value) == true)
            {
                return;
            }

            if (skipDefaultValue && aliasValue.IsDefault)
            {
                return;
            }

            var referenceItem = this.CreateAlaisDataItemReferenceItem(screenName, alias, aliasValue);

            // When an action is given, the reference is neither stored nor passed to the action,
            // so such calls find nothing here.
            if (actionToPerform == null)
            {
                this.AddReference(storageContainer, referenceItem);
            }
        }

        private AliasDataItemReferenceItem CreateAlaisDataItemReferenceItem(string screenName, AliasInstance alias, AliasValue aliasValue)
        {
            // The target is the screen name joined to the instance name, e.g. screen "Main" and
            // instance "Pump" give "Main.Pump"; the alias value's name becomes the property name.
            return new AliasDataItemReferenceItem
            {
                SourceFullName = aliasValue.Value,
                TargetFullName = string.Concat(screenName, ".", alias.Name),
                TargetPropertyName = aliasValue.Name
            };
        }

        private void AddReference(ICrossReferenceContainerSignature storageContainer, ICrossReferenceItem referenceItem)
        {
            storageContainer.AddReference(referenceItem);
        }
    }
}
