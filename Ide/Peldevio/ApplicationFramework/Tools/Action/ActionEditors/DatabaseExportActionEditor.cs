using System;
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    using System.Linq;

    /// <summary>
    /// This action editor configures a <see cref="DatabaseExportActionMethodInfo"/>.
    /// It may be used as base for other action editor implementation if a customized 
    /// export dialog is required. In this case, registered services for either
    /// 
    /// <see cref="IStorageTablesFilterService"/> and <see cref="IStorageTableFieldsFilterService"/>
    /// 
    /// or
    /// 
    /// <see cref="IStorageFieldsFilterService"/>
    /// 
    /// have to be registered. It is strongly recommended to derive from 
    /// <see cref="DatabaseActionEditorBase"/> to get all custom fields for derivation.
    ///  
    /// </summary>
    /// <seealso cref="ActionEditor" />
    /// <seealso cref="IActionEditor" />
    public class DatabaseExportActionEditor : DatabaseActionEditorBase
    {
        /// <summary>
        /// Invokes the <see cref="DatabaseExportActionDialog"/>. It uses the custom dialog implementation
        /// in <see cref="Peldevio.ApplicationFramework.Controls.DatabaseImportExport" /> project.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnConfigureButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog is created fresh on every click, so no state carries over between
            // configurations.
            DatabaseExportActionDialog dialog = new DatabaseExportActionDialog();
            dialog.Title = this.Action.Name;
            // The dialog's view model is filled from the action's current parameters before
            // showing, so the user edits the existing settings rather than defaults.
            UpdateDialogWithActionParameterInfos(dialog.DataContext);
            bool? result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true counts as confirmation, so
            // closing the window or cancelling leaves the action unchanged.
            if (result == true)
            {
                // Even after confirmation, an invalid dialog state is discarded so that incomplete
                // export settings are never written back to the action.
                if (dialog.IsValid)
                {
                    UpdateAfterDialogClosed(dialog.DataContext);
                }
            }
        }

        /// <summary>
        /// Gets the database table names. It takes all exportable tables. You could
        /// override this method if just a subset available in configuration
        /// shall be shown in dialog.
        /// </summary>
        /// <returns>
        /// List of strings representing table names.
        /// </returns>
        protected override IEnumerable<IStorageSourceItemInfo> GetDatabaseTableNames()
        {
            IStorageSourceServiceIde sor = ServiceContainerCF.GetServiceSafe<IStorageSourceServiceIde>();
            // Without a registered storage source service the dialog still opens, just with no
            // tables to offer.
            if (sor == null)
            {
                return new List<IStorageSourceItemInfo>();
            }

            // Only sources implementing IExportableStorageTableSource are listed, so tables that
            // cannot be exported never appear.
            return sor.GetStorageSourceItemInfos<IExportableStorageTableSource>();
        }
    }
}
