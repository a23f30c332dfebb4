/*
 * Wizard page where the user picks a target terminal type and one or more files to import. The
 * constructor loads the terminal list from the create-new-project wizard service. Choosing a
 * terminal sets IsSaveProjectUIVisible. Browsing opens the service's import dialog, which may call
 * back into the import service's file dialog. ImportLocation then holds a single path, an empty
 * string or a count text, while m_ImportLocationFiles keeps the full list when several files were
 * chosen. Every change to ImportLocation raises ImportLocationChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
	public partial class ImportLocationScene : ProjectLocationSceneBase
	{
		public static readonly DependencyProperty ImportLocationProperty = DependencyProperty.Register("ImportLocation", typeof(string), typeof(ImportLocationScene), new FrameworkPropertyMetadata(OnImportLocationChanged));
		private EventHandler m_ImportLocationChanged;
		/// <summary>
		/// Null unless the last browse returned two or more files.
		/// </summary>
		private string[] m_ImportLocationFiles;

		public IEnumerable<string> ImportLocationFiles
		{
			get
			{
				if (this.m_ImportLocationFiles != null)
				{
					return this.m_ImportLocationFiles;
				}
				// Without a stored list, the location text itself is the only entry, even when it
				// is empty; after picking one file this yields just that path.
				return new string[1] { this.ImportLocation };
			}
		}

		public string ImportLocation
		{
			get
			{
				return (string)GetValue(ImportLocationProperty);
			}
			set
			{
				SetValue(ImportLocationProperty, value);
			}
		}

		public static readonly DependencyProperty TerminalTypesProperty = DependencyProperty.Register("TerminalTypes", typeof(IList<ITargetItem>), typeof(ImportLocationScene), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

		public IList<ITargetItem> TerminalTypes
		{
			get
			{
				return (IList<ITargetItem>)GetValue(TerminalTypesProperty);
			}
			set
			{
				SetValue(TerminalTypesProperty, value);
			}
		}

		public static readonly DependencyProperty SelectedTerminalProperty = DependencyProperty.Register("SelectedTerminal", typeof(ITargetItem), typeof(ImportLocationScene), new FrameworkPropertyMetadata(OnSelectedTerminalChanged));

		public ITargetItem SelectedTerminal
		{
			get
			{
				return (ITargetItem)GetValue(SelectedTerminalProperty);
			}
			set
			{
				SetValue(SelectedTerminalProperty, value);
			}
		}

		public static readonly DependencyProperty IsSaveProjectUIVisibleProperty = DependencyProperty.Register("IsSaveProjectUIVisible", typeof(bool), typeof(ImportLocationScene), new UIPropertyMetadata(false));

		public bool IsSaveProjectUIVisible
		{
			get
			{
				return (bool)GetValue(IsSaveProjectUIVisibleProperty);
			}
			set
			{
				SetValue(IsSaveProjectUIVisibleProperty, value);
			}
		}

		public event EventHandler ImportLocationChanged
		{
			add
			{
				this.m_ImportLocationChanged += value;
			}
			remove
			{
				this.m_ImportLocationChanged -= value;
			}
		}

		public ImportLocationScene()
		{
			this.InitializeComponent();
			this.m_TargetTypeComboBox.SelectedIndex = 0;
			this.m_ImportLocationFiles = null;
			// Filled from the wizard service with filterMasterTerminal set to true.
			this.AddTerminals();
		}

		/// <summary>
		/// Matches on Name only and takes the first match; if no item matches, SelectedTerminal
		/// keeps its previous value.
		/// </summary>
		public void SetSelectedTargetItemFromTerminal(ITerminal terminal)
		{
			using (IEnumerator<ITargetItem> enumerator = this.TerminalTypes.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ITargetItem current = enumerator.Current;
					if (current.Name == terminal.Name)
					{
						this.SelectedTerminal = current;
						break;
					}
				}
			}
		}

		private static void OnImportLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ImportLocationScene)d).OnImportLocationChanged();
		}

		protected virtual void OnBrowseImportLocationClick(object sender, RoutedEventArgs e)
		{
			ICreateNewProjectWizardService service = ServiceContainerCF.GetService<ICreateNewProjectWizardService>();
			ITargetItem selectedTerminal = this.SelectedTerminal;
			// Handed to the browse dialog rather than run here, so the import service is looked up
			// only if the dialog calls it; a missing service then throws
			// InvalidOperationException.
			Func<string> getImportFile = () =>
			{
				IInformationDesignerImportService importService = ServiceContainerCF.GetServiceSafe<IInformationDesignerImportService>();
				if (importService == null)
				{
					throw new InvalidOperationException("InformationDesigner Import service cannot be found.");
				}
				return importService.ShowOpenFileDialog();
			};
			string[] importFiles = service.ShowImportBrowseDialog(selectedTerminal, getImportFile);
			// Cleared first so an earlier multi-file list is dropped whenever the new result has
			// zero or one file.
			this.m_ImportLocationFiles = null;
			if (importFiles.Length == 0)
			{
				this.ImportLocation = string.Empty;
			}
			else if (importFiles.Length == 1)
			{
				this.ImportLocation = importFiles[0];
			}
			else
			{
				// For three files the text is the formatted message with 3. Setting ImportLocation
				// raises ImportLocationChanged before the list is stored, so handlers still see
				// ImportLocationFiles return the count text alone.
				this.ImportLocation = string.Format(TextsIde.VerifyImportItemsItemsToAdd, importFiles.Length);
				this.m_ImportLocationFiles = importFiles;
			}
		}

		private void OnImportLocationChanged()
		{
			if (this.m_ImportLocationChanged != null)
			{
				this.m_ImportLocationChanged(this, EventArgs.Empty);
			}
		}

		private void AddTerminals()
		{
			ICreateNewProjectWizardService service = ServiceContainerCF.GetService<ICreateNewProjectWizardService>();
			this.TerminalTypes = service.GetTargets(filterMasterTerminal: true);
		}

		private static void OnSelectedTerminalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ImportLocationScene obj = (ImportLocationScene)d;
			// Save-project controls show only for a TerminalItem; any other target item, or null,
			// hides them.
			obj.IsSaveProjectUIVisible = obj.SelectedTerminal is TerminalItem;
		}

		private void OnTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			// Queued at Input priority, so the caret move and scroll run after the current focus
			// event returns.
			textBox?.Dispatcher.BeginInvoke(DispatcherPriority.Input, (System.Action)delegate
			{
				textBox.CaretIndex = textBox.Text.Length;
				// Scrolling to the right edge of the caret's character rectangle keeps the end of
				// a long path in view.
				Rect rectFromCharacterIndex = textBox.GetRectFromCharacterIndex(textBox.CaretIndex);
				textBox.ScrollToHorizontalOffset(rectFromCharacterIndex.Right);
			});
		}
	}
}
