/*
 * Edits the import user account action by mirroring its userAccountLocationParameter as an
 * ExportLocation property. When the base assigns an action, InitActionParameterValues first seeds
 * the parameter with the SelectAtRuntime name, typed ExportLocation, if it is unset, and then
 * loads it into the property. The property setter raises change notification and writes the enum
 * name back. A stored value may be an EnumDisplayEntry or a plain name string.
 */
using System;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq.Expressions;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
    public sealed class ImportUserAccountViewModel : ActionEditorViewModelBase
    {
        private const string UserAccountLocationParameter = "userAccountLocationParameter";
        private const string DefaultLocation = "SelectAtRuntime";

        private ExportLocation _selectedImportUserAccountAction;

        [DefaultValue(typeof(ExportLocation), "SelectAtRuntime" )]
        public ExportLocation SelectedImportUserAccountAction
        {
            get { return _selectedImportUserAccountAction; }
            set
            {
                // The equality guard avoids repeated notifications and parameter writes for an
                // unchanged selection.
                if (_selectedImportUserAccountAction == value)
                {
                    return;
                }
                _selectedImportUserAccountAction = value;
                FirePropertyChanged(() => SelectedImportUserAccountAction);

                UpdateActionParameterValues();
            }
        }

        protected override void InitActionParameterValues()
        {
            SetDefaultActionParameterIfNotSet(UserAccountLocationParameter, ExportLocation.SelectAtRuntime.ToString(), typeof(ExportLocation));
            // Assigning through the setter writes the value back; the base check drops that write
            // when the same name with the same type is already stored.
            SelectedImportUserAccountAction = GetSelectedExportLocation();
        }

        private void UpdateActionParameterValues()
        {
            // Stores the enum name as a string, e.g. "SelectAtRuntime", and sets the parameter
            // type to ExportLocation.
            SetActionParameter(UserAccountLocationParameter, SelectedImportUserAccountAction.ToString(), typeof(ExportLocation));
        }

        private ExportLocation GetSelectedExportLocation()
        {
            var objectValue = GetActionParameterInfoValue(UserAccountLocationParameter);
            if (objectValue == null)
                return ExportLocation.SelectAtRuntime;

            string value = objectValue.ToString();
            // An EnumDisplayEntry value is parsed from its EnumValue; a plain string fails the
            // cast, and the catch parses that string by name instead.
            try
            {
                return (ExportLocation)Enum.Parse(typeof(ExportLocation), ((EnumDisplayEntry)objectValue).EnumValue.ToString());
            }
            catch (Exception)
            {
                //EnumDisplayEntry was not found, try to parse the enum.
                return (ExportLocation)Enum.Parse(typeof(ExportLocation), value);
            }

        }
    }
}
