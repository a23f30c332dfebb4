using System;
using System.ComponentModel;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// The project size tool ide.
	/// </summary>
	[PeldevioTool]
	public sealed class ProjectSizeToolIde : Peldevio.ApplicationFramework.Common.Tools.ToolBaseIde, IProjectSizeServiceIde
	{
		/// <summary>
		/// The project manager lazy
		/// </summary>
		private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager;

		/// <summary>
		/// The project size calculator
		/// </summary>
		private ProjectSizeCalculator projectSizeCalculator;

		/// <summary>
		/// The terminal memory size
		/// </summary>
		private double terminalMemorySize;

		/// <summary>
		/// The project size memory size
		/// </summary>
		private double projectSizeMemorySize;

		/// <summary>
		/// The package size memory size
		/// </summary>
		private double packageSizeMemorySize;

		/// <summary>
		/// The alarm database memory size
		/// </summary>
		private double alarmServerDatabaseMemorySize;

		/// <summary>
		/// The data logger database memory size
		/// </summary>
		private double dataLoggerDatabaseMemorySize;

		/// <summary>
		/// The recipe database memory size
		/// </summary>
		private double recipeDatabaseMemorySize;

		/// <summary>
		/// The audit trail memory size
		/// </summary>
		private double auditTrailMemorySize;

		/// <summary>
		/// The non-volatile memory size
		/// </summary>
		private double nonVolatileMemorySize;

		/// <summary>
		/// The database memory size
		/// </summary>
		private double databaseMemorySize;

		/// <summary>
		/// The database additional memory size
		/// </summary>
		private double databaseAdditionalMemorySize;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectSizeToolIde"/> class.
		/// </summary>
		public ProjectSizeToolIde() : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager>())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectSizeToolIde"/> class.
		/// </summary>
		/// <param name="projectManager">The project manager.</param>
		public ProjectSizeToolIde(Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager> projectManager)
		{
			// The project manager is held lazily and only resolved in Init, so construction does
			// not need the service to exist yet.
			global::Core.Utilities.Assertion.Assert.IsNotNull<Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IProjectManager>>(projectManager, AssertionMessages.CreateAssertion);

			this.projectManager = projectManager;

			// One calculator is created per tool and reused for every recalculation.
			projectSizeCalculator = new ProjectSizeCalculator();
		}

		/// <summary>
		/// Gets the memory size of the terminal.
		/// </summary>
		public double TerminalMemorySize
		{
			get
			{
				return terminalMemorySize;
			}

			private set
			{
				terminalMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the project size memory size.
		/// </summary>
		public double ProjectSizeMemorySize
		{
			get
			{
				return projectSizeMemorySize;
			}

			private set
			{
				projectSizeMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the package size memory size.
		/// </summary>
		public double PackageSizeMemorySize
		{
			get
			{
				return packageSizeMemorySize;
			}

			private set
			{
				packageSizeMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the alarm database memory size.
		/// </summary>
		public double AlarmServerDatabaseMemorySize
		{
			get
			{
				return alarmServerDatabaseMemorySize;
			}

			private set
			{
				alarmServerDatabaseMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the data logger database memory size.
		/// </summary>
		public double DataLoggerDatabaseMemorySize
		{
			get
			{
				return dataLoggerDatabaseMemorySize;
			}

			private set
			{
				dataLoggerDatabaseMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the recipe database memory size.
		/// </summary>
		public double RecipeDatabaseMemorySize
		{
			get
			{
				return recipeDatabaseMemorySize;
			}

			private set
			{
				recipeDatabaseMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the audit trail memory size.
		/// </summary>
		public double AuditTrailMemorySize
		{
			get
			{
				return auditTrailMemorySize;
			}

			private set
			{
				auditTrailMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the non-volatile memory size.
		/// </summary>
		public double NonVolatileMemorySize
		{
			get
			{
				return nonVolatileMemorySize;
			}

			private set
			{
				nonVolatileMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the database memory size.
		/// </summary>
		public double DatabaseMemorySize
		{
			get
			{
				return databaseMemorySize;
			}

			private set
			{
				databaseMemorySize = value;
			}
		}

		/// <summary>
		/// Gets the database additional memory size.
		/// </summary>
		public double DatabaseAdditionalMemorySize
		{
			get
			{
				return databaseAdditionalMemorySize;
			}

			private set
			{
				databaseAdditionalMemorySize = value;
			}
		}

		/// <summary>
		/// Occurs when the project size changes.
		/// </summary>
		public event System.EventHandler SizeChanged;

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			// Both a finished build and any property change on the project manager trigger a full
			// recalculation; no filtering by property name is done.
			projectManager.Value.BuildCompleted += OnProjectChanged;

			((System.ComponentModel.INotifyPropertyChanged)projectManager.Value).PropertyChanged += OnProjectChanged;
		}

		/// <summary>
		/// Registers the underlying services this tool represents, if any.
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterService<IProjectSizeServiceIde>();
		}

		private void OnProjectChanged(object sender, System.EventArgs e)
		{
			// Sizes are updated before SizeChanged is raised, so handlers always read the new
			// values.
			UpdateSizes();

			// The handler is copied to a local so a subscriber removed between the check and the
			// call does not cause a null call.
			System.EventHandler sizeChanged = SizeChanged;

			if (sizeChanged == null)
			{
				return;
			}

			sizeChanged(this, System.EventArgs.Empty);
		}

		private void UpdateSizes()
		{
			// The project size has to be set before the package size, which is computed from it a
			// few lines below.
			ProjectSizeMemorySize = projectSizeCalculator.GetRuntimeBinariesSize();

			AlarmServerDatabaseMemorySize = projectSizeCalculator.GetAlarmDatabaseSize();

			NonVolatileMemorySize = projectSizeCalculator.GetNonVolatileTagsSize();

			AuditTrailMemorySize = projectSizeCalculator.GetAuditTrailSize();

			DataLoggerDatabaseMemorySize = projectSizeCalculator.GetVolatileDataLoggerSize();

			RecipeDatabaseMemorySize = projectSizeCalculator.GetVolatileRecipeSize();

			DatabaseAdditionalMemorySize = projectSizeCalculator.GetDatabaseIncrementSize();

			DatabaseMemorySize = projectSizeCalculator.GetProjectDatabaseSize();

			// Uses the backing field that ProjectSizeMemorySize just set, so this step must stay
			// after the project size step.
			PackageSizeMemorySize = projectSizeCalculator.GetPackageSize(projectSizeMemorySize);

			// The terminal size is taken from the project manager, not the calculator.
			TerminalMemorySize = projectManager.Value.TerminalMemorySize;
		}
	}
}
