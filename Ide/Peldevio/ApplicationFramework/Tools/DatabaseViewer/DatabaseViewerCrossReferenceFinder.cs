/*
 * A cross-reference finder in the data category for database viewer controls. When a
 * DatabaseViewerFX target has both a non-empty DataTableName and a non-empty DatabaseName, it adds
 * one DatabaseViewerCrossReferenceItem. That item links the table name, as source, to the
 * control's full name, as target, through the DataTableName property, and it also stores the table
 * and database names. Other targets, and targets missing either name, add nothing; the action
 * callback is unused.
 */
using System;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DatabaseViewer
{
    sealed class DatabaseViewerCrossReferenceFinder : ICrossReferenceFinder
    {
        #region ICrossReferenceFinder Members

        string ICrossReferenceFinder.CategoryName
        {
            get { return CrossReferenceTypes.Data.ToString(); }
        }

        void ICrossReferenceFinder.FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, Action<TTarget, string, TSource> action)
        {
            var databaseViewerFX = target as DatabaseViewerFX;
            if (databaseViewerFX != null)
            {
                // If either name is null or empty the control is skipped, so a viewer that is only
                // partly set up gives no reference.
                if (!string.IsNullOrEmpty(databaseViewerFX.DataTableName))
                {
                    if (!string.IsNullOrEmpty(databaseViewerFX.DatabaseName))
                    {
                        string fullName = ElementHelper.GetFullName(databaseViewerFX);
                        // TargetPropertyName is a literal string, so renaming the control's
                        // DataTableName property also means changing this text.
                        container.AddReference(new DatabaseViewerCrossReferenceItem()
                            {
                                SourceFullName = databaseViewerFX.DataTableName,
                                TargetPropertyName = "DataTableName",
                                TargetFullName = fullName,

                                DataTable = databaseViewerFX.DataTableName,
                                Database = databaseViewerFX.DatabaseName
                            });
                    }
                }
            }
        }
        #endregion
    }
}
