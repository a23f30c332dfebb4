/*
 * Describes a disposable report runner: it is created with a default-values switch, registers
 * named data adapters with a locale and named user functions, runs against an XlsFile workbook and
 * exposes an ErrorsInResultFile flag.
 */
using System.Data;
using System.Globalization;
using FlexCelStub.Core;
using FlexCelStub.XlsAdapter;
using System;
namespace FlexCelStub.Report
{
    /// <summary>
    /// Implements IDisposable, so a using block can end its lifetime.
    /// </summary>
    public sealed class FlexCelReport : IDisposable
    {
        /// <summary>
        /// Backs ErrorsInResultFile; false until the setter changes it.
        /// </summary>
        bool _errorsInResultFile;

        public FlexCelReport(bool createDefaultValues)
        {
            throw new System.NotImplementedException();
        }

        public bool ErrorsInResultFile
        {
            get { return _errorsInResultFile; }
            set { _errorsInResultFile = value; }
        }

        public void AddConnection(string connectionName, IDbDataAdapter adapter, CultureInfo locale)
        {
            throw new System.NotImplementedException();
        }

        public void Dispose()
        {
            throw new System.NotImplementedException();
        }

        public void Run(XlsFile aWorkbook)
        {
            throw new System.NotImplementedException();
        }

        public void SetUserFunction(string name, TFlexCelUserFunction functionImplementation)
        {
            throw new System.NotImplementedException();
        }
    }
}
