namespace Peldevio.ApplicationFramework.Controls.Logic
{
	using System;
    using System.Data; 
    using System.Collections.Generic;
    using Peldevio.ApplicationFramework.Interfaces; 
 
    /// <summary>
    /// Reads tables from a database and must be disposed of after use.
    /// </summary>
    public interface IDatabaseViewerLogic : IDisposable
    {
		/// <summary> 
		/// Is true if this provider is locally hosted; otherwise, false. 
		/// </summary> 
		bool IsLocallyHostedStorageProvider 
		{ 
			get; 
		} 

		/// <summary>
		/// Write-only; GetTableNames and SelectQuery take their own path instead.
		/// </summary>
		string DatabasePath  
		{  
			set; 
		} 
 
		IEnumerable<string> GetTableNames(string databasePath); 
 
		DataTable GetTableData(string tableName); 

		DataTable SelectQuery(string selectQuery, string databasePath); 
 
		bool Exists(); 
    }
}
