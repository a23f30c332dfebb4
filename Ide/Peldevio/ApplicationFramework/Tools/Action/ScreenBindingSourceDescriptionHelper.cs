/*
 * Finds the data type behind a screen binding source description. A data item description is
 * looked up by its full name through the global reference service. A local property description is
 * matched by name against the alias definitions of the screen in the active designer, and the
 * alias's type name is converted. Any other description type, or a failed lookup, returns false
 * and leaves VT_EMPTY.
 */
using System.ComponentModel.Design;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Component.Api.Design;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    internal class ScreenBindingSourceDescriptionHelper
    {
        #region Static Public Methods

        /// <summary>
        /// A null or empty name and a missing global reference service both give null rather than
        /// an exception.
        /// </summary>
        public static IGlobalDataItemBase GetAlias(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            IGlobalReferenceService globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
            if (globalReferenceService == null)
            {
                return null;
            }
            return globalReferenceService.GetObject<IGlobalDataItemBase>(name);
        }

        public static bool TryGetBedatatype(BindingSourceDescription description, out BEDATATYPE dataType)
        {
            IGlobalDataItemBase globalDataItemBase;
            AliasDefinition aliasDefinition;

            // The out value is set first, so each false return leaves VT_EMPTY.
            dataType = BEDATATYPE.VT_EMPTY;

            if (description is DataItemBindingSourceDescription)
            {
                globalDataItemBase = GetAlias(description.FullName);
                if (globalDataItemBase == null)
                {
                    return false;
                }
                dataType = globalDataItemBase.DataType;
                return true;
            }

            if (description is LocalPropertyBindingSourceDescription)
            {
                // Uses a case-sensitive match on Name, and the first matching alias is used.
                aliasDefinition = AliasConfiguration.Definitions.FirstOrDefault(alias => alias.Name.Equals(description.Name));
                if (aliasDefinition == null)
                {
                    return false;
                }
                // The converter's result sets both the return value and dataType.
                return BEDATATYPEConverter.TryConvertFromType(System.Type.GetType(aliasDefinition.DataType), out dataType);
            }

            return false;
        }

        private static IAliasConfiguration AliasConfiguration
        {
            get
            {
                // Assumes the active designer hosts a Screen. A root component of another type
                // throws InvalidCastException, and a designer that is not an IPeldevioDesignerHost
                // gives a null host and then a NullReferenceException.
                return ((Screen.ScreenDesign.Screen)((IDesignerHost)(ServiceContainerCF.GetService<IDesignerEventService>().ActiveDesigner as IPeldevioDesignerHost)).RootComponent).AliasConfiguration;
            }
        }
        #endregion
    }
}
