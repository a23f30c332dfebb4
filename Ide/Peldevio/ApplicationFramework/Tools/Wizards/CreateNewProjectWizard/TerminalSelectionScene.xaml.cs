/*
 * Lets the user pick a terminal for a new project, with the control acting as its own binding
 * source. The terminal list's default collection view is filtered either by panel group
 * (ContainsGroup) or by name text (ContainsTerminal) and ordered by TerminalComparer. After each
 * refilter the first visible terminal is assigned to SelectedTerminal, whose setter copies that
 * terminal's name, description, resolution and rotation into bound properties and raises
 * PropertyChanged. The resolution and rotation setters write edits back into the selected
 * terminal, and UpdateRecentTerminals keeps a short most-recent-first list of names used by the
 * Recent group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using FilterEventArgs = Peldevio.ApplicationFramework.Controls.FilterEventArgs;
using ITerminalDescription = Core.Api.ProjectTarget.ITerminalDescription;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public partial class TerminalSelectionScene : UserControl, INotifyPropertyChanged, IValidator, ICreateProjectStartupViewModel, ITerminalSelectionRecentPanelInfo
    {
        /// <summary>
        /// Rotation shown by ScreenRotationText; it starts at angle 0 and is replaced only through
        /// the ScreenRotationText setter, which also pushes it into the selected terminal.
        /// </summary>
        IScreenRotation screenRotation = new ScreenRotation(0);
        Interfaces.ITerminal selectedTerminal;
        IList<string> recentTerminals;
        string terminalName;
        string terminalDescription;

        ImageSource selectedTerminalImageSource;
        ScreenResolution screenResolution;
        const int PCPanelFamily = 4;
        /// <summary>
        /// Text read by ContainsTerminal while the view filters; FilterTerminalsList must store it
        /// before assigning the predicate.
        /// </summary>
        string filterString;
        bool isValid;
        string errorMessage;
        /// <summary>
        /// Backing delegate for the explicitly implemented PropertyChanged event, invoked by
        /// FirePropertyChanged.
        /// </summary>
        PropertyChangedEventHandler propertyChanged;

        /// <summary>
        /// Order matters: the group is set to All before RecentTerminals, so the RecentTerminals
        /// setter does not refilter, and sorting is applied before the first item is selected so
        /// the initial choice is the first terminal in sorted order.
        /// </summary>
        public TerminalSelectionScene()
        {
            Visibility visibility = default;
            InitializeComponent();
            DataContext = this;
            Loaded += TerminalSelectionScene_Loaded;
            SelectedPanelTypeGroup = ProjectWizardPanelGroup.All;
            visibility = GetPanelGroupVisibility();
            m_PanelFamilyLabel.Visibility = visibility;
            m_PanelTypeGroupCombo.Visibility = visibility;
            RecentTerminals = new List<string>();
            ApplySortToList();
            SelectTerminalInitialChoice();
        }

        /// <summary>
        /// Always Hidden, so the constructor hides both the panel family label and the group combo.
        /// </summary>
        static Visibility GetPanelGroupVisibility()
        {
            return Visibility.Hidden;
        }

        /// <summary>
        /// Configured Recent panels for this project
        /// </summary>
        public IList<string> RecentTerminals
        {
            get => recentTerminals;
            // When the Recent group is showing, the list is refiltered by calling the combo
            // handler with null arguments; that selects the first visible terminal, so the
            // previous selection is saved and restored afterwards.
            set
            {
                recentTerminals = value;
                if (SelectedPanelTypeGroup == ProjectWizardPanelGroup.Recent)
                {
                    Interfaces.ITerminal terminal = SelectedTerminal;
                    m_PanelTypeGroupCombo_SelectionChanged(this, null);
                    SelectedTerminal = terminal;
                }
            }
        }


        /// <summary>
        /// Adds the current name at the front only if absent, then trims. Example: A,B,C,D plus E
        /// gives E,A,B,C,D, then index 4 is removed giving E,A,B,C. An existing name is not moved.
        /// Only one entry is removed per call, and the list is mutated in place, so the Recent
        /// filter is not reapplied.
        /// </summary>
        public void UpdateRecentTerminals()
        {
            if (RecentTerminals == null)
            {
                RecentTerminals = new List<string>();
            }

            if (!RecentTerminals.Contains(SelectedTerminalName))
            {
                RecentTerminals.Insert(0, SelectedTerminalName);
            }

            if (RecentTerminals.Count > 4)
            {
                RecentTerminals.RemoveAt(4);
            }
        }

        /// <summary>
        /// Returns early when ItemsSource yields no view. For a ListCollectionView, setting
        /// CustomSort clears SortDescriptions, so TerminalComparer decides the final order.
        /// </summary>
        void ApplySortToList()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(m_TerminalsListBox.ItemsSource);

            if (view == null)
                return;

            view.SortDescriptions.Add(new SortDescription(nameof(ITerminalDescription.Name), ListSortDirection.Ascending));

            if (view is ListCollectionView listView)
            {
                listView.CustomSort = new TerminalComparer();
            }
        }

        void TerminalSelectionScene_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public bool IsNextButtonEnabled => true;
        public Interfaces.ITerminal SelectedTerminal
        {
            get => selectedTerminal;
            set
            {
                // Selecting any terminal clears a previous invalid-resolution state.
                IsValid = true;
                // With nothing passed and nothing selected in the list, a blank Terminal is stored
                // silently: no bound properties are updated and no notification is raised.
                if (value == null && m_TerminalsListBox.SelectedIndex == -1)
                {
                    selectedTerminal = new Tools.Terminal.Terminal();
                    return;
                }

                // A null value falls back to the first terminal of the unfiltered ItemsSource, not
                // the filtered view; First throws if the source holds no terminals.
                selectedTerminal = value ?? m_TerminalsListBox.ItemsSource.OfType<Interfaces.ITerminal>().First();

                this.SelectedTerminalDescription = selectedTerminal.Description;
                SelectedTerminalName = ((ITerminalDescription)selectedTerminal).Name;

                // Resolution text is refreshed only for PC terminals; for others the previous
                // Resolution remains. The ResolutionText setter can throw if parsing fails.
                if (((Interfaces.ITerminal)selectedTerminal).IsPC)
                {
                    this.ResolutionText = Peldevio.ApplicationFramework.Common.Utilities.ScreenResolutions.Instance.ScreenResolution(((Interfaces.ITerminal)selectedTerminal).ScreenSize).ToString();
                }
                // The value is ignored by the setter; the assignment only raises the change
                // notification so bindings re-read the getter.
                this.SupportChangeResolution = selectedTerminal.SupportChangeResolution;
                SupportChangeScreenRotation = selectedTerminal.SupportRotate;
                IScreenRotation screenRotation = selectedTerminal.ScreenRotation;
                // Routing the terminal's angle through ScreenRotationText parses it, validates it
                // and writes a new rotation object back into the terminal.
                int angle = screenRotation.Angle;
                ScreenRotationText = angle.ToString();
                m_TerminalsListBox.ScrollIntoView(SelectedTerminal);
                FirePropertyChanged(nameof(SelectedTerminal));
            }
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        public Guid TemplateProjectGuid { get { return Guid.Empty; } }

        public ImageSource SelectedTerminalImageSource
        {
            set
            {
                selectedTerminalImageSource = value;
                FirePropertyChanged(nameof(SelectedTerminalImageSource));
            }
            get
            {
                return selectedTerminalImageSource;
            }
        }

        /// <summary>
        /// The selected terminal
        /// </summary>
        public string SelectedTerminalName
        {
            get => terminalName;
            set
            {
                terminalName = value;
                FirePropertyChanged(nameof(SelectedTerminalName));
            }
        }

        /// <summary>
        /// The selected terminal description
        /// </summary>
        protected internal string SelectedTerminalDescription
        {
            get => terminalDescription;
            set
            {
                terminalDescription = value;
                FirePropertyChanged(nameof(SelectedTerminalDescription));
            }
        }

        /// <summary>
        /// Selection panel type
        /// </summary>
        public ProjectWizardPanelGroup SelectedPanelTypeGroup
        {
            get =>(ProjectWizardPanelGroup) m_PanelTypeGroupCombo.SelectedItem;
            set { m_PanelTypeGroupCombo.SelectedItem = value; }
        }

        public IList<ScreenBorderStyle> ScreenBorderStyleList
        {
            // Builds a new list on every read.
            get => new Peldevio.ApplicationFramework.Common.Utilities.ScreenBorderStyleBindableList().ScreenBorderStyleList;
        }

        public IList<ScreenResolution> ScreenResolutionList
        {
            get => Peldevio.ApplicationFramework.Common.Utilities.ScreenResolutions.Instance.ScreenResolutionList;
        }

        /// <summary>
        /// The getter reflects the selected terminal; the setter ignores its value and only raises
        /// PropertyChanged.
        /// </summary>
        public bool SupportChangeResolution
        {
            get
            {
                if (selectedTerminal != null && ((Interfaces.ITerminal)selectedTerminal).SupportChangeResolution)
                    return true;
                else
                    return false;
            }
            set
            {
                FirePropertyChanged(nameof(SupportChangeResolution));
            }
        }

        public ScreenResolution Resolution
        {
            get
            {
                // Lazily defaults to a 0 by 0 resolution when none has been set.
                if (screenResolution == null)
                {
                    screenResolution = new ScreenResolution(0, 0);
                }

                return screenResolution;
            }

            set
            {
                if (this.screenResolution != value)
                {
                    this.screenResolution = value;
                    // The size is written into the terminal only when it is a PC that supports
                    // changing resolution; otherwise only this control's value changes.
                    if (selectedTerminal != null && ((Interfaces.ITerminal)selectedTerminal).IsPC && selectedTerminal.SupportChangeResolution)
                    {
                        ((Interfaces.ITerminal)selectedTerminal).ScreenSize = screenResolution.Size;
                    }

                    FirePropertyChanged(nameof(Resolution));
                }
            }
        }


        /// <summary>
        /// Set/get the resolution. Implementation for the ICreateProjectStartupViewModel interface
        /// </summary>
        public string ResolutionText
        {
            get
            {
                return Resolution.ToString();
            }
            set
            {
                // Parse returning null marks the scene invalid, stores the localized error text
                // and throws an ApplicationException carrying it; on success the error is cleared
                // and the value goes through Resolution.
                ScreenResolution screenResolution = ScreenResolution.Parse(value);

                if (screenResolution == null)
                {
                        IsValid = false;
                        ErrorMessage = Peldevio.ApplicationFramework.Resources.Texts.TextsIde.NotValidResolution;
                        throw new ApplicationException(ErrorMessage);
                }

                IsValid = true;
                Resolution = screenResolution;
                this.ErrorMessage = string.Empty;
                this.FirePropertyChanged(nameof(ResolutionText));


            }

        }

        public bool SupportChangeScreenRotation
        {
            // Mirrors SupportChangeResolution: read from the terminal, while the setter only
            // raises notification, including when GroupListForTerminal assigns false.
            get
            {
                if (selectedTerminal != null && ((Interfaces.ITerminal)selectedTerminal).SupportRotate)
                    return true;
                else
                    return false;
            }
            set
            {
                FirePropertyChanged(nameof(SupportChangeScreenRotation));
            }
        }

        public IList<string> ScreenRotationList => ScreenRotation.ValidAngleTexts;

        public string ScreenRotationText
        {
            get
            {
                return screenRotation.ToString();
            }
            set
            {
                // Non-numeric text makes int.Parse throw; a numeric but invalid angle is ignored
                // without changing state or raising notification.
                int angle = int.Parse(value);

                if (!ScreenRotation.IsValidAngle(angle))
                    return;

                IScreenRotation screenRotation = new ScreenRotation(angle);

                if (this.screenRotation == screenRotation)
                    return;

                this.screenRotation = screenRotation;

                if (selectedTerminal != null)
                    ((Interfaces.ITerminal)selectedTerminal).ScreenRotation = screenRotation;

                FirePropertyChanged(nameof(ScreenRotationText));
            }

        }


        #region ICreateProjectStartupViewModel Members

        /// <summary>
        /// Empty hook reached through IValidator.Validate; derived classes may override it.
        /// </summary>
        protected virtual void Validate()
        {

        }
         

        protected virtual bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                isValid = value;
            }
        }

        protected virtual string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }

        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        protected virtual void FirePropertyChanged(string changedPropertyName)
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }
        #endregion

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        void IValidator.Validate()
        {
            Validate();
        }

        bool IValidator.IsValid => IsValid;

        string IValidator.ErrorMessage
        {
            get => ErrorMessage;
            set => ErrorMessage = value;
        }

        /// <summary>
        /// Get current selected and set as <see cref="TerminalSelectionScene.SelectedTerminal"/> to fire the PropertyChanged event to reload the properties in CreateNewProject ViewModel
        /// </summary>
        void SelectTerminalInitialChoice()
        {
            // Items reflects the filtered and sorted view, so this picks its first entry; with no
            // items nothing is selected and selectedTerminal stays null.
            if (m_TerminalsListBox.Items.Count > 0)
            {
                SelectedTerminal = m_TerminalsListBox.Items[0] as Interfaces.ITerminal;
            }
            return;
        }

        #region Public Methods

        /// <summary>
        /// View filter for the group combo. All accepts every terminal; Recent matches the
        /// terminal's Name against RecentTerminals. If RecentTerminals is null the Recent case
        /// falls through to comparing the terminal's own group with Recent. Non-terminals and an
        /// unset combo are rejected.
        /// </summary>
        public bool ContainsGroup(object obj)
        {
            if (!(obj is Interfaces.ITerminal terminal))
            {
                return false;
            }

            if (!(m_PanelTypeGroupCombo.SelectedItem is ProjectWizardPanelGroup wizardPanelGroup))
            {
                return false;
            }

            if (wizardPanelGroup == ProjectWizardPanelGroup.All)
            {
                return true;
            }

            if (wizardPanelGroup == ProjectWizardPanelGroup.Recent)
            {
                if (RecentTerminals != null)
                {
                    return RecentTerminals.Contains(((ITerminalDescription)terminal).Name);
                }
            }

            return terminal
                .ProjectWizardPanelGroup == wizardPanelGroup;
        }

        //obtain lists of terminals
        void GroupListForTerminal()
        {
            // Assigning this Filter replaces any text filter. The sort description and comparer
            // are re-added on every call, then the first visible terminal is selected.
            ICollectionView defaultView = CollectionViewSource.GetDefaultView(m_TerminalsListBox.ItemsSource);
            if (defaultView == null)
                return;

            defaultView.Filter = ContainsGroup;
            ListCollectionView listCollectionView = defaultView as ListCollectionView;
            defaultView.SortDescriptions.Add(new SortDescription(nameof(ITerminalDescription.Name), ListSortDirection.Ascending));

            if (listCollectionView != null)
            {
                listCollectionView.CustomSort = new TerminalComparer();
                if (listCollectionView.Count > 0)
                {
                    SelectedTerminal = listCollectionView.OfType<Interfaces.ITerminal>().First();
                }
                else
                {
                    // With an empty view the previous selection is kept and only the rotation
                    // notification is raised.
                    SupportChangeScreenRotation = false;
                }
            }
             
        }

        void m_PanelTypeGroupCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Leaving All clears the search box, because the group filter replaces the text filter
            // and leftover text would no longer match the list. The argument may be null when
            // called from the RecentTerminals setter.
            if (SelectedPanelTypeGroup != ProjectWizardPanelGroup.All)
            {
                if (!string.IsNullOrEmpty(m_PanelSearchText.FilterText))
                {
                    m_PanelSearchText.ClearTextBoxText();
                    m_PanelSearchText.FilterText = string.Empty;
                }
            }
            GroupListForTerminal();
        }

        public bool ContainsTerminal(object de)
        {
            if (!(de is Interfaces.ITerminal terminal))
            {
                return false;
            }

            // Matches by the terminal's Name against filterString using the ContainsIgnoreCase
            // helper.
            return ((ITerminalDescription)terminal).Name.ContainsIgnoreCase(filterString);
        }

        //obtain lists of terminals
        void FilterTerminalsList(string textToFilter)
        {
            // Stored first because the view evaluates ContainsTerminal, which reads this field, as
            // soon as the filter is assigned.
            filterString = textToFilter;

            ICollectionView defaultView = CollectionViewSource.GetDefaultView(m_TerminalsListBox.ItemsSource);
            if (defaultView == null)
                return;

            // Replaces the group filter with the text filter, then re-sorts and selects the first
            // match like GroupListForTerminal.
            defaultView.Filter = ContainsTerminal;
            ListCollectionView listCollectionView = defaultView as ListCollectionView;
            defaultView.SortDescriptions.Add(new SortDescription(nameof(ITerminalDescription.Name), ListSortDirection.Ascending));
            if (listCollectionView != null)
            {
                listCollectionView.CustomSort = new TerminalComparer();
                if (listCollectionView.Count > 0)
                {
                    SelectedTerminal = listCollectionView.OfType<Interfaces.ITerminal>().First();
                }
                else
                {
                    SupportChangeScreenRotation = false;

                }
            }
        }

        void PanelFamilyAll_OnFilter(object s, FilterEventArgs e)
        {
            // A text search always switches the combo back to All before filtering, since the text
            // filter then becomes the view's only filter.
            if ((ProjectWizardPanelGroup)m_PanelTypeGroupCombo.SelectedItem != ProjectWizardPanelGroup.All)
            {
                m_PanelTypeGroupCombo.SelectedItem = ProjectWizardPanelGroup.All;
            }

            FilterTerminalsList(e.FilterText);
        }

        void PanelFamilyAll_OnClearFilter(object s, FilterEventArgs e)
        {
            // Reapplies text filtering with whatever text the clear event carries.
            FilterTerminalsList(e.FilterText);
        }

        #endregion
    }
}
