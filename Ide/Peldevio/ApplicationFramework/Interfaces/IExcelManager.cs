/*
 * A disposable spreadsheet helper that creates or opens a file by name, writes rows of strings,
 * reads values and first-row columns, then saves and closes.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IExcelManager : IDisposable
    {
        void Create(string fileName);
        void Open(string fileName);
        void Close();
        void Save();
        void WriteValues(List<List<string>> values);
        string[] ReadValues();
        string[] GetFirstRowColumnValues();
    }
}
