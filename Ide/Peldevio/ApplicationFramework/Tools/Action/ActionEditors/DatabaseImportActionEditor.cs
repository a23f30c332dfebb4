using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    using Interfaces.Storage;

    /// <summary>
    /// This action editor configures a <see cref="DatabaseImportActionMethodInfo"/>.
    /// It may be used as base for other action editor implementation if a customized 
    /// import dialog is required. In this case, registered services for either
    /// 
    /// <see cref="IStorageTablesFilterService"/> and <see cref="IStorageTableFieldsFilterService"/>
    /// 
    /// or
    /// 
    /// <see cref="IStorageFieldsFilterService"/>
    /// 
    /// must be registered. It is strongly recommended to derive from <see cref="DatabaseActionEditorBase"/>
    /// to get all custom fields for derivation.
    ///  
    /// </summary>
    /// <seealso cref="ActionEditor" />
    /// <seealso cref="IActionEditor" />
    public class DatabaseImportActionEditor : DatabaseActionEditorBase
    {
        /// <summary>
        /// Gets the database table names. In this case the real names are
        /// determined inside the dialog by interpreting its parameters, so
        /// no names are provided here.
        /// </summary>
        /// <returns>
        /// An empty list.
        /// </returns>
        protected override IEnumerable<IStorageSourceItemInfo> GetDatabaseTableNames()
        {
            // Returning an empty sequence rather than null keeps callers of the base class free of
            // null checks.
            return Enumerable.Empty<IStorageSourceItemInfo>();
        }

        /// <summary>
        /// Invokes the <see cref="DatabaseImportActionDialog"/>. It uses the custom dialog implementation
        /// in <c>Peldevio.ApplicationFramework.Controls.DatabaseImportExport</c> project.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnConfigureButtonClick(object sender, RoutedEventArgs e)
        {
            DatabaseImportActionDialog dialog = new DatabaseImportActionDialog();
            // The dialog starts from the action's current parameters, so reopening shows the
            // previous import settings.
            UpdateDialogWithActionParameterInfos(dialog.DataContext);
            bool? result = dialog.ShowDialog();
            // Unlike the export editor, there is no IsValid check here; any confirmed dialog is
            // written back.
            if (result == true)
            {
                UpdateAfterDialogClosed(dialog.DataContext);
            }
        }
    }
}
