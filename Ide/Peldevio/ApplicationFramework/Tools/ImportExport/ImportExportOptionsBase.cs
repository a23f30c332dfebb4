/*
 * Shared base for the import and export option types. It stores the selected module index and the
 * current path, and raises a change notification only when either value actually changes.
 * Notifications go through a helper created in the constructor, and the explicit event forwards
 * subscriptions to that helper.
 */
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
	public abstract class ImportExportOptionsBase : IImportExportOptions, INotifyPropertyChanged
	{
		private NotifyPropertyChangedHelperCF notify;

		private int selectedModuleIndex;

		private string currentPath;

		[Description("Selected import/export module index")]
		public int SelectedModuleIndex
		{
			get => this.selectedModuleIndex;
			set
			{
				// An equal value returns early so no event fires; for CurrentPath the string
				// comparison is by content, not by reference.
				if (this.selectedModuleIndex == value)
				{
					return;
				}

				this.selectedModuleIndex = value;
				this.notify.FirePropertyChanged("SelectedModuleIndex");
			}
		}

		[Description("Current import/export path")]
		public string CurrentPath
		{
			get => this.currentPath;
			set
			{
				if (this.currentPath == value)
				{
					return;
				}

				this.currentPath = value;
				this.notify.FirePropertyChanged("CurrentPath");
			}
		}

		public ImportExportOptionsBase()
		{
			// The helper must exist before any property is set or any handler subscribes, since
			// both go through it.
			this.notify = new NotifyPropertyChangedHelperCF(this);
		}

		/// <summary>
		/// A shallow copy with its own notify helper, so its change events reach only its own
		/// subscribers.
		/// </summary>
		public IImportExportOptions Clone()
		{
			var clone = (ImportExportOptionsBase)this.MemberwiseClone();
			clone.notify = new NotifyPropertyChangedHelperCF(clone);
			return clone;
		}

		/// <summary>
		/// Explicit implementation: handlers attach only through an INotifyPropertyChanged
		/// reference, and they are stored on the helper rather than on this object.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add => this.notify.PropertyChanged += value;
			remove => this.notify.PropertyChanged -= value;
		}
	}
}
