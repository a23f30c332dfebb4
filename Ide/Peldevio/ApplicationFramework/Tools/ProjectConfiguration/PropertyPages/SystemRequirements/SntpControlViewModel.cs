/*
 * Edits SNTP time-sync settings that live as entries in a shared collection of SystemRequirement
 * objects, exposes them as bindable properties and validates them through INotifyDataErrorInfo. A
 * BoolSystemRequirement for SntpTimeSynchronization marks the section as included, and its
 * BoolValue is the activation flag. Server and interval entries are added when set to a non-empty
 * value and removed when emptied. The activation, server and interval setters re-run ValidateAll,
 * which stores at most one message per property in _errors and raises ErrorsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
	/// <summary>
	/// ViewModel für SntpControl.
	/// </summary>
	internal sealed class SntpControlViewModel : NotifyPropertyChanged, ISystemRequirementsViewModel, INotifyDataErrorInfo
	{
		/// <summary>
		/// Cached flag; it is only resynced from the collection by NotifyPowerSavingChange, not
		/// recomputed on each read.
		/// </summary>
		private bool _sectionIncluded;
		/// <summary>
		/// The caller's own collection instance, so every add or remove here changes the caller's
		/// data directly.
		/// </summary>
		private readonly ObservableCollection<SystemRequirement> _systemRequirements;
		/// <summary>
		/// Maps a property name to a list that SetError keeps at zero or one message; cleared
		/// properties keep an empty list.
		/// </summary>
		private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

		public SntpControlViewModel(ObservableCollection<SystemRequirement> systemRequirements)
		{
			this._systemRequirements = systemRequirements;
		}

		/// <summary>
		/// Zugriff auf alle SystemRequirements von SntpControl.
		/// </summary>
		public ObservableCollection<SystemRequirement> SntpSystemRequirements
		{
			get { return this._systemRequirements; }
		}

		#region Sichtbarkeit

		public bool SectionIncluded
		{
			get { return this._sectionIncluded; }
			set
			{
				// Early return avoids adding or removing entries and raising notifications twice
				// for the same value.
				if (this._sectionIncluded == value)
					return;

				this._sectionIncluded = value;

				// Including adds the flag entry with BoolValue false, so the section shows up but
				// stays inactive.
				if (value)
					this.EnsureBoolSr();
				else
				{
					var boolSr = this.GetBoolSr();
					if (boolSr != null)
						this._systemRequirements.Remove(boolSr);
					// Excluding also drops the server and interval entries, leaving no SNTP
					// entries in the collection.
					this.ClearSntpValues((SystemSetting.SntpTimeServer), (SystemSetting.SntpTimeUpdateInterval));
					this.ClearSntpErrors();
				}

				this.FirePropertyChanged("SectionIncluded");
				this.FirePropertyChanged("SntpActivate");
				this.FirePropertyChanged("SntpServerAddress");
				this.FirePropertyChanged("SntpUpdateInterval");
			}
		}

		#endregion

		#region Sntp aktivieren

		public bool SntpActivate
		{
			get
			{
				BoolSystemRequirement sr = this.GetBoolSr();
				// No flag entry, as when the section is excluded, reads as not activated.
				return sr != null ? sr.BoolValue : false;
			}
			set
			{
				this.EnsureBoolSr().BoolValue = value;

				// Deactivating discards the stored server and interval values, so reactivating
				// starts with empty fields.
				if (!value)
				{
					this.ClearSntpValues((SystemSetting.SntpTimeServer), (SystemSetting.SntpTimeUpdateInterval));
					this.ClearSntpErrors();
				}

				this.FirePropertyChanged("SntpActivate");
				this.FirePropertyChanged("SntpServerAddress");
				this.FirePropertyChanged("SntpUpdateInterval");
				// Runs after the notifications; with activation off it only clears the errors.
				this.ValidateAll();
			}
		}

		#endregion

		#region Sntp Server Adresse

		public string SntpServerAddress
		{
			get
			{
				var sr = this._systemRequirements
					.FirstOrDefault(s => s.Setting == (SystemSetting.SntpTimeServer));
				return sr != null ? sr.Value : null;
			}
			set
			{
				// Null or empty removes the entry instead of storing an empty value, so the getter
				// then returns null.
				if (string.IsNullOrEmpty(value))
				{
					var sr = this._systemRequirements.FirstOrDefault(s => s.Setting == (SystemSetting.SntpTimeServer));
					if (sr != null) 
						this._systemRequirements.Remove(sr);
				}
				else
					this.FindOrCreateSr((SystemSetting.SntpTimeServer), () => new SystemRequirement((SystemSetting.SntpTimeServer))).Value = value;

				this.FirePropertyChanged("SntpServerAddress");
				this.ValidateAll();
			}
		}

		#endregion

		#region Sntp Update Interval

		public string SntpUpdateInterval
		{
			get
			{
				// Only IntegerSystemRequirement entries are read here.
				var sr = this._systemRequirements.OfType<IntegerSystemRequirement>()
					.FirstOrDefault(s => s.Setting == (SystemSetting.SntpTimeUpdateInterval));
				return sr != null ? sr.Value : null;
			}
			set
			{
				// Null or empty removes any entry for the interval setting, whatever its type.
				if (string.IsNullOrEmpty(value))
				{
					var sr = this._systemRequirements.FirstOrDefault(s => s.Setting == (SystemSetting.SntpTimeUpdateInterval));
					if (sr != null) 
						this._systemRequirements.Remove(sr);
				}
				else
					this.FindOrCreateSr((SystemSetting.SntpTimeUpdateInterval), () => new IntegerSystemRequirement((SystemSetting.SntpTimeUpdateInterval))).Value = value;

				this.FirePropertyChanged("SntpUpdateInterval");
				this.ValidateAll();
			}
		}

		#endregion

		#region Fehlerbehaftete Felder

		public string SntpServerAddressError
		{
			get { return this.GetError("SntpServerAddress"); }
		}

		public string SntpUpdateIntervalError
		{
			get { return this.GetError("SntpUpdateInterval"); }
		}

		#endregion

		#region INotifyDataErrorInfo

		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		public bool HasErrors
		{
			// Checks list contents rather than keys, because cleared properties keep an empty
			// list.
			get { return this._errors.Any(e => e.Value.Count > 0); }
		}

		public IEnumerable GetErrors(string propertyName)
		{
			// Unknown or empty names give null; known names give the stored list, which may be
			// empty.
			if (string.IsNullOrEmpty(propertyName) || !this._errors.ContainsKey(propertyName))
				return null;

			return this._errors[propertyName];
		}

		#endregion

		#region Helfermethoden

		private BoolSystemRequirement GetBoolSr()
		{
			return this._systemRequirements.OfType<BoolSystemRequirement>()
				.FirstOrDefault(s => s.Setting == (SystemSetting.SntpTimeSynchronization));
		}

		private BoolSystemRequirement EnsureBoolSr()
		{
			var boolSr = this.GetBoolSr();
			if (boolSr == null)
			{
				boolSr = new BoolSystemRequirement((SystemSetting.SntpTimeSynchronization)) { BoolValue = false };
				this._systemRequirements.Add(boolSr);
			}
			return boolSr;
		}

		private SystemRequirement FindOrCreateSr(SystemSetting setting, Func<SystemRequirement> createSr)
		{
			// Matches by Setting alone, regardless of entry type; the factory runs only when no
			// match exists.
			var sr = this._systemRequirements.FirstOrDefault(s => s.Setting == setting);
			if (sr == null)
			{
				sr = createSr();
				this._systemRequirements.Add(sr);
			}
			return sr;
		}

		private void ClearSntpValues(params SystemSetting[] settings)
		{
			// ToArray takes a snapshot first, because removing from the collection while
			// enumerating it would throw.
			var srsToRemove = this._systemRequirements.Where(s => settings.Contains(s.Setting)).ToArray();
			foreach (var sr in srsToRemove)
				this._systemRequirements.Remove(sr);
		}

		#endregion

		#region Validierung

		private void SetError(string propertyName, string error)
		{
			if (!this._errors.ContainsKey(propertyName))
				this._errors[propertyName] = new List<string>();

			this._errors[propertyName].Clear();
			if (!string.IsNullOrEmpty(error))
				this._errors[propertyName].Add(error);

			// Raised on every call, even when the message did not change.
			this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
		}

		private void ClearError(string propertyName)
		{
			this.SetError(propertyName, null);
		}

		private void ClearSntpErrors()
		{
			this.ClearError("SntpServerAddress");
			this.ClearError("SntpUpdateInterval");
			// The error string properties are computed from _errors, so they need explicit
			// notifications.
			this.FirePropertyChanged("SntpServerAddressError");
			this.FirePropertyChanged("SntpUpdateIntervalError");
		}

		private static bool IsValidServerAddress(string value)
		{
			// Accepts anything IPAddress.TryParse parses, otherwise a host name of letters,
			// digits, hyphens and dots that contains a dot and does not start with a dot or hyphen
			// or end with a dot. "pool.ntp.org" passes, "localhost" fails for lacking a dot,
			// "-a.b" fails.
			if (string.IsNullOrWhiteSpace(value))
				return false;

			if (IPAddress.TryParse(value, out _))
				return true;

			if (!value.StartsWith(".") && !value.EndsWith(".") && !value.StartsWith("-"))
			{
				foreach (var c in value)
				{
					if (!char.IsLetterOrDigit(c) && c != '-' && c != '.')
						return false;
				}
				return value.Contains(".");
			}

			return false;
		}

		private string GetError(string propertyName)
		{
			// Returns the first stored message, or null when none exists.
			if (!this._errors.TryGetValue(propertyName, out var errors) || errors.Count <= 0)
				return null;

			return errors[0];
		}

		private void ValidateAll()
		{
			// An inactive section never carries validation errors.
			if (!this.SntpActivate)
			{
				this.ClearSntpErrors();
				return;
			}

			string serverAddress = this.SntpServerAddress;
			const string serverAddressKey = "SntpServerAddress";
			// An empty or whitespace address is not an error; only a non-empty value that fails
			// the check is.
			this.SetError(serverAddressKey, !string.IsNullOrWhiteSpace(serverAddress) && !IsValidServerAddress(serverAddress)
				? TextsIde.SystemRequirementsPage_InvalidServerAddress
				: null);

			string updateInterval = this.SntpUpdateInterval;
			const string updateIntervalKey = "SntpUpdateInterval";
			// The interval must parse as an int of at least 1: "60" passes, while "0", "abc" and
			// "99999999999" (too large for int) each set the error.
			this.SetError(updateIntervalKey, !string.IsNullOrWhiteSpace(updateInterval) && (!int.TryParse(updateInterval, out int value) || value < 1)
				? TextsIde.SystemRequirementsPage_InvalidUpdateInterval
				: null);

			this.FirePropertyChanged("SntpServerAddressError");
			this.FirePropertyChanged("SntpUpdateIntervalError");
		}
		#endregion

		#region ISystemRequirementsViewModel

		IReadOnlyList<string> ISystemRequirementsViewModel.GetErrors()
		{
			// Collects the non-empty messages in fixed order, server first, then interval.
			return new List<string>
			{
				this.GetError("SntpServerAddress"),
				this.GetError("SntpUpdateInterval"),
			}.Where(error => !string.IsNullOrEmpty(error)).ToList();
		}

		void ISystemRequirementsViewModel.NotifyPowerSavingChange()
		{
			// Recomputes inclusion from whether the flag entry exists, without the add or remove
			// that the SectionIncluded setter would do.
			this._sectionIncluded = this._systemRequirements.OfType<BoolSystemRequirement>()
				.Any(s => s.Setting == (SystemSetting.SntpTimeSynchronization));

			this.FirePropertyChanged("SectionIncluded");
			this.FirePropertyChanged("SntpActivate");
			this.FirePropertyChanged("SntpServerAddress");
			this.FirePropertyChanged("SntpUpdateInterval");
		}

		void ISystemRequirementsViewModel.NotifySaveCompleted()
		{
			// Re-validates the current values after a save.
			this.ValidateAll();
		}

		#endregion
	}
}
