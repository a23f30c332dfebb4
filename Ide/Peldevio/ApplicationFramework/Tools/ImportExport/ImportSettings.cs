/*
 * Holds the options for one import and exposes them only through IImportSettings. Every interface
 * member is implemented explicitly and forwards to a protected virtual member of the same name, so
 * callers must go through the interface while subclasses can override how each setting is stored
 * or converted. All constructors chain down to the five-argument one, which fills every setting
 * except ImportDeviceProperty.
 */
using System.Diagnostics;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{		
	public class ImportSettings: Peldevio.ApplicationFramework.Interfaces.IImportSettings	
	{
	
		#region Constructors and Destructor

		/// <summary>
		/// Chains with empty strings, so the path and rules start empty rather than null, with
		/// DeleteUnused and UseVerificationDialog true and CompareAddresses false.
		/// </summary>
		public ImportSettings ()
			: this (string.Empty, string.Empty)
		{
		}

		public ImportSettings (string connectedImportFilePath, string automaticImportRules)
			: this (connectedImportFilePath, automaticImportRules, true, true)
		{
		}

		public ImportSettings (string connectedImportFilePath, string automaticImportRules, bool deleteUnused, bool useVerificationDialog)
			: this (connectedImportFilePath, automaticImportRules, deleteUnused, useVerificationDialog, false)
		{
		}

		public ImportSettings (string connectedImportFilePath, string automaticImportRules, bool deleteUnused, bool useVerificationDialog,
							   bool compareAddresses)
		{
			// Overwrite is the default merge action for every constructor; none of them takes it
			// as an argument.
			DefaultMergeAction = MergeAction.Overwrite;
			ConnectedImportFilePath = connectedImportFilePath;
			AutomaticImportRules = automaticImportRules;
			DeleteUnused = deleteUnused;
			UseVerificationDialog = useVerificationDialog;
			CompareAddresses = compareAddresses;
		}

		#endregion

		#region Properties

		protected virtual MergeAction DefaultMergeAction {get; set;}
		protected virtual string ConnectedImportFilePath {get; set;}
		protected virtual string AutomaticImportRules {get; set;}
		protected virtual bool DeleteUnused {get; set;}
		protected virtual bool UseVerificationDialog {get; set;}
		protected virtual bool CompareAddresses {get; set;}
		/// <summary>
		/// No constructor sets this, so it stays null until assigned through the interface.
		/// </summary>
		protected virtual string ImportDeviceProperty {get; set;}

		#endregion

		#region Methods

		protected virtual string ConvertToString (object objectToConvert)
		{
			// The as cast gives null instead of throwing for any non-string, so a boxed int 5
			// yields null, not "5".
			return objectToConvert as string;
		}
		#endregion
		#region Implementation of IImportSettings

		MergeAction Interfaces.IImportSettings.DefaultMergeAction
		{
			[DebuggerStepThrough]
			get { return DefaultMergeAction; }
			[DebuggerStepThrough]
			set { DefaultMergeAction = value; }
		}

		string Interfaces.IImportSettings.ConnectedImportFilePath
		{
			[DebuggerStepThrough]
			get { return ConnectedImportFilePath; }
			[DebuggerStepThrough]
			set { ConnectedImportFilePath = value; }
		}

		string Interfaces.IImportSettings.AutomaticImportRules
		{
			[DebuggerStepThrough]
			get { return AutomaticImportRules; }
			[DebuggerStepThrough]
			set { AutomaticImportRules = value; }
		}

		bool Interfaces.IImportSettings.DeleteUnused
		{
			[DebuggerStepThrough]
			get { return DeleteUnused; }
			[DebuggerStepThrough]
			set { DeleteUnused = value; }
		}

		bool Interfaces.IImportSettings.UseVerificationDialog
		{
			[DebuggerStepThrough]
			get { return UseVerificationDialog; }
			[DebuggerStepThrough]
			set { UseVerificationDialog = value; }
		}

		bool Interfaces.IImportSettings.CompareAddresses
		{
			[DebuggerStepThrough]
			get { return CompareAddresses; }
			[DebuggerStepThrough]
			set { CompareAddresses = value; }
		}

		string Interfaces.IImportSettings.ImportDeviceProperty
		{
			[DebuggerStepThrough]
			get { return ImportDeviceProperty; }
			[DebuggerStepThrough]
			set { ImportDeviceProperty = value; }
		}

		/// <summary>
		/// Interface callers get whatever a subclass override of the protected ConvertToString
		/// returns.
		/// </summary>
		[DebuggerStepThrough]
		string Interfaces.IImportSettings.ConvertToString(object objectToConvert)
		{
			return ConvertToString(objectToConvert);		
		}
		#endregion
	}
}
