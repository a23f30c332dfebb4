/*
 * Edits the export user account action by mirroring its userAccountLocationParameter as an
 * ExportLocation property. When the base assigns an action, InitActionParameterValues first seeds
 * the parameter with the SelectAtRuntime name, typed ExportLocation, if it has no value, then
 * loads it into the property. The property setter raises change notification and writes the enum
 * name back to the parameter. The stored value is read either as an EnumDisplayEntry or as a plain
 * name string.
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
    public sealed class ExportUserAccountViewModel : ActionEditorViewModelBase
    {
        private const string UserAccountLocationParameter = "userAccountLocationParameter";
        private const string DefaultLocation = "SelectAtRuntime";

        private ExportLocation _selectedExportUserAccountAction;

        [DefaultValue(typeof(ExportLocation), "SelectAtRuntime" )]
        public ExportLocation SelectedExportUserAccountAction
        {
            get { return _selectedExportUserAccountAction; }
            set
            {
                // Skipping equal values stops repeated notifications and parameter writes.
                if (_selectedExportUserAccountAction == value)
                {
                    return;
                }
                _selectedExportUserAccountAction = value;
                FirePropertyChanged(() => SelectedExportUserAccountAction);

                UpdateActionParameterValues();
            }
        }

        protected override void InitActionParameterValues()
        {
            SetDefaultActionParameterIfNotSet(UserAccountLocationParameter, ExportLocation.SelectAtRuntime.ToString(), typeof(ExportLocation));
            // Going through the setter writes the value back; the base check drops that write when
            // the same name with the same type is already stored.
            SelectedExportUserAccountAction = GetSelectedExportLocation();
        }

        private void UpdateActionParameterValues()
        {
            // Stores the enum's name, e.g. SelectAtRuntime becomes "SelectAtRuntime", and sets the
            // parameter type to ExportLocation.
            SetActionParameter(UserAccountLocationParameter, SelectedExportUserAccountAction.ToString(), typeof(ExportLocation));
        }

        private ExportLocation GetSelectedExportLocation()
        {
            var objectValue = GetActionParameterInfoValue(UserAccountLocationParameter);
            if (objectValue == null)
                return ExportLocation.SelectAtRuntime;

            string value = objectValue.ToString();
            // A stored EnumDisplayEntry is parsed from its EnumValue; a plain string, as the
            // defaults here write, fails the cast and is parsed by name in the catch.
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
