/*
 * Maps each trend, by full name, to the full name of the data logger it uses, finds trends per
 * logger, and loads the map from a folder and saves it to a file.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITrendReferenceService
    {
        void AddReference(string trendFullName, string dataLoggerFullName);
        void RemoveReference(string trendFullName);
        bool ContainsReference(string trendFullName);
        string GetDataLoggerFullName(string trendFullName);
        bool IsDataLoggerUsed(string dataLoggerFullName);
        List<string> GetTrendsByDataLogger(string dataLoggerFullName);
        bool Load(string folderPath);
        void Save(string filePath);
        void Save();
        void Clear();
    }
}
