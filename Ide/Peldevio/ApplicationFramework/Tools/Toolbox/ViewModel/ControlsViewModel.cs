/*
 * Lists control types for a toolbox picker, each wrapped so the view can tick it. A subclass fills
 * the list by overriding InitializeControls and passing types to AddControls. The first read of
 * Controls creates the collection and starts that fill, by default on a background task.
 * AddControls drops excluded types and pre-ticks those whose full name matches the list given to
 * the constructor. Cleanup cancels a background fill that is still running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Toolbox.Model;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.ViewModel
{
    public abstract class ControlsViewModel : NotifyPropertyChanged
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(ControlsViewModel));

        /// <summary>
        /// Full names of types AddControls never shows; they are matched by string, so a type with
        /// this full name is skipped whatever assembly it comes from.
        /// </summary>
        private static readonly string[] FALLBACK_CONTROLS= new string[] { typeof(System.Windows.Forms.DataGrid).FullName };

        protected IControlBrowser m_ControlBrowser;

        private ObservableCollection<ControlTypeViewModel> m_Controls;
        private readonly List<Type> m_SelectedControlTypes;
        /// <summary>
        /// Created only when the fill runs as a task; it stays null after a synchronous fill, which
        /// is why Cleanup checks it before cancelling.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private bool m_IsInitialized;
        private bool m_IsAsync;
        private string m_Title;

        public ControlsViewModel(string title, IControlBrowser controlBrowser)
            : this(title, null, controlBrowser)
        {
        }

        /// <summary>
        /// selectedControlTypes may be null, in which case no control starts ticked. IsAsync starts
        /// as true, so a caller wanting a synchronous fill must set it to false before Controls is
        /// first read.
        /// </summary>
        public ControlsViewModel(string title, List<Type> selectedControlTypes, IControlBrowser controlBrowser)
        {
            Title = title;
            IsAsync = true;
            m_SelectedControlTypes = selectedControlTypes;
            m_ControlBrowser = controlBrowser;
        }

        /// <summary>
        /// Becomes true as soon as Controls has been read and the fill started; with an async fill
        /// the collection may still be growing at that point.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_IsInitialized; }
            private set { m_IsInitialized = value; }
        }

        public bool IsAsync
        {
            get { return m_IsAsync; }
            set { m_IsAsync = value; }
        }

        public ObservableCollection<ControlTypeViewModel> Controls
        {
            get
            {
                if (m_Controls == null)
                {
                    // The collection is handed the dispatcher of the thread making this first
                    // read, while items may later be added from the background task.
                    m_Controls = new DispatchingObservableCollection<ControlTypeViewModel>(Dispatcher.CurrentDispatcher);

                    if (IsAsync)
                    {
                        _tokenSource = new CancellationTokenSource();
                        // The fill is not awaited, so the property returns the still-empty
                        // collection at once and items appear as the task adds them.
                        Task.Factory.StartNew(() => InitializeControls(_tokenSource.Token));
                    }
                    else
                    {
                        InitializeControls(CancellationToken.None);
                    }

                    IsInitialized = true;
                }

                return m_Controls;
            }
        }

        public string Title
        {
            get { return m_Title; }
            private set { m_Title = value; }
        }

        protected virtual void InitializeControls(CancellationToken cancellationToken)
        {
        }

        /// <summary>
        /// Only valid from InitializeControls or later, because m_Controls stays null until
        /// Controls is first read. Example: given the Windows Forms DataGrid and Button types, with
        /// Button in the preselection, only Button is added, and it starts ticked.
        /// </summary>
        protected void AddControls(IEnumerable<IRemoteType> controlTypes)
        {
            foreach (var controlType in controlTypes)
            {
                if (FALLBACK_CONTROLS.Contains(controlType.FullName))
                    continue;

                var controlTypeViewModel = new ControlTypeViewModel(controlType)
                {
                    IsSelected = Contains(controlType)
                };
                m_Controls.Add(controlTypeViewModel);
            }
        }

        /// <summary>
        ///     Determines whether the PreSelectedControlTypes contains the specified type.
        ///     It matches by theyr full name and not by reference.
        /// </summary>
        /// <param name="type">The controltype.</param>
        private bool Contains(IRemoteType type)
        {
            // Without a preselection list, no control starts ticked.
            if (m_SelectedControlTypes == null)
            {
                return false;
            }

            // Comparing full names lets a local Type match a remote type description, even though
            // they are different objects.
            return m_SelectedControlTypes.Find(x => x.FullName == type.FullName) != null;
        }

        public void Cleanup()
        {
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
            }
        }
    }

    /// <summary>
    /// Wraps one remote type for display and holds whether the user has ticked it.
    /// </summary>
    public class ControlTypeViewModel : NotifyPropertyChanged
    {
        public const string IsSelectedPropertyName = "IsSelected";

        private readonly IRemoteType m_ControlType;
        private bool m_IsSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlTypeViewModel"/> class.
        /// </summary>
        /// <param name="controlType">Type of the control.</param>
        public ControlTypeViewModel(IRemoteType controlType)
        {
            m_ControlType = controlType;
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name
        {
            get { return m_ControlType.Name; }
        }

        /// <summary>
        /// Gets the Namespace.
        /// </summary>
        public string Namespace
        {
            get { return m_ControlType.Namespace; }
        }
     
        /// <summary>
        /// Gets the AssemblyName.
        /// </summary>
        public string AssemblyName
        {
            get { return m_ControlType.Assembly.Name; }
        }

        /// <summary>
        /// Gets the Location.
        /// </summary>
        public string Location
        {
            get
            {
                // Types from assemblies in the global assembly cache show the marker "GAC" instead
                // of a file path.
                if (m_ControlType.Assembly.GlobalAssemblyCache)
                {
                    return "GAC";
                }

                return m_ControlType.Assembly.Location;
            }
        }

        /// <summary>
        ///     Gets or sets the value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                // Setting the value it already has raises no change notification.
                if (m_IsSelected == value)
                {
                    return;
                }

                m_IsSelected = value;
                FirePropertyChanged(IsSelectedPropertyName);
            }
        }

        /// <summary>
        /// Gets the ControlType.
        /// </summary>
        public IRemoteType ControlType
        {
            get { return m_ControlType; }
        }

    }
}
