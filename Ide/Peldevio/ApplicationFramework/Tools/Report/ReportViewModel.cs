/*
 * Wraps an IReport for a property grid, passing name, file name and format between the grid and
 * the report. Renames go through the name service instead of writing the model, while FileName and
 * the format are written straight to the report. The format is shown as localized text and parsed
 * back by comparing against the same texts. Unlike the query wrapper, it raises no change
 * notifications.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;
using Core.Api.Utilities;
using System;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// Wrapper class to present a report to the ui according to PropertyGrid required interfaces.
    /// </summary>
    public sealed class ReportViewModel : IProtectableItem, IPublic, IProjectGuid
    {
        #region Contructor
        public ReportViewModel(IReport report)
        {
            this.model = report;

            // The name service is resolved lazily, so it is looked up only when Name is first
            // assigned, not when the wrapper is built.
            this.nameService = ServiceContainerCF.GetServiceLazy<INameService>();
        }

        #endregion

        #region Property

        #region Model

        public IReport Model
        {
            get
            {
                return this.model;
            }
        }

        #endregion

        #region Name

        /// <summary>
        /// The Name to be displayed.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                // Passes the report with the new and the current name so the service can perform
                // the rename; the model's Name is not assigned here, and the getter reflects
                // whatever the service does.
                this.nameService.Value.RenameObject(this.Model, value, this.Model.Name);
            }
        }

        #endregion

        #region FileName

        /// <summary>
        /// The FileName to be displayed.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.Model.FileName;
            }
            set
            {
                // Written directly to the model with no validation and no rename service, unlike
                // Name.
                this.Model.FileName = value;
            }
        }

        #endregion

        #region ReportFormatDisplayName

        public string ReportFormatDisplayName
        {
            get
            {
                // Each supported format maps to one localized text; any other enum value throws,
                // so adding a format requires a new case here and in the setter.
                switch (this.Model.ReportFormat)
                {
                    case ReportFormats.Pdf:
                        return TextsIde.ReportFormatPdf;
                    case ReportFormats.Both:
                        return TextsIde.ReportFormatBoth;
                    case ReportFormats.Excel:
                        return TextsIde.ReportFormatExcel;
                    default:
                        throw new ArgumentException("Unknown enum value");
                }
            }
            set
            {
                // Parsing compares the incoming string with the localized texts by exact equality,
                // so only the strings the getter produces are accepted; anything else throws and
                // leaves the format unchanged.
                if (value == TextsIde.ReportFormatPdf)
                {
                    this.Model.ReportFormat = ReportFormats.Pdf;
                }
                else if (value == TextsIde.ReportFormatBoth)
                {
                    this.Model.ReportFormat = ReportFormats.Both;
                }
                else if (value == TextsIde.ReportFormatExcel)
                {
                    this.Model.ReportFormat = ReportFormats.Excel;
                }
                else
                {
                    throw new ArgumentException("Unknown enum value name.");
                }
            }
        }

        #endregion

        #endregion
        
        #region IPublic

        bool IPublic.IsPublic
        {
            get
            {
                // The model must also implement IPublic and IProjectGuid, since these casts throw
                // InvalidCastException otherwise; both setters always throw.
                return ((IPublic)this.Model).IsPublic;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        Guid IProjectGuid.ProjectGuid
        {
            get { return ((IProjectGuid)this.Model).ProjectGuid; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Field

        private readonly ILazy<INameService> nameService;

        private readonly IReport model;

        #endregion
    }
}
