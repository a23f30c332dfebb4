/*
 * Enforces per-panel-family capacity limits on the open project when it is validated. Validate
 * first works out the current terminal's group, folding X3 and S7 into TxA or TxB. Only when that
 * group equals the one given to the constructor does it run every check in _validations, in list
 * order. Most checks read a limit from a virtual property and treat zero as no limit. They count
 * items through lazily resolved services or global references and report breaches through
 * HandleValidationResult. The sealed exported subclasses only fix a group and override limits and
 * fail flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.Terminal.Validation
{
	/// <summary>
	/// Base for the exported limit validators; a derived class supplies a panel group and overrides
	/// only the limits it enforces, leaving the others at their defaults.
	/// </summary>
	abstract class PanelTypeLimitationsProjectValidatorBase : ProjectValidatorBase
	{
		/// <summary>
		/// A limit of zero turns its check off, because each Validate* method with a limit returns
		/// true at once when that limit is zero; these defaults keep a check off unless a derived
		/// class overrides its property.
		/// </summary>
		private const int DefaultAlarmsMaxCount = 0;
		private const int DefaultMaxConnectedItems = 0;
		private const int DefaultScreensMaxCount = 0;
		private const int DefaultControllersMaxCount = 0;
		/// <summary>
		/// Passed as the argument to GetObjects for both data loggers and controllers.
		/// </summary>
		private const bool FilterOutDesignTimeDataLoggers = false;
		private const int DefaultDataLoggersMaxCount = 0;
		private const int DefaultDataLoggerItemsMaxCount = 0;
		private const int DefaultLogItemsInPanelMaxCount = 0;
		private const int DefaultAlarmViewerRowsMaxCount = 0;
		private const int DefaultAlarmsInPanelMaxCount = 0;
		private const int DefaultScreenObjectsMaxCount = 0;
		/// <summary>
		/// Default failRelease for HandleValidationResult; with true a breach is still reported,
		/// but the check returns true, so Validate's result is unaffected.
		/// </summary>
		private const bool ContinueOnFirstFail = true;
		/// <summary>
		/// Starting value of Validate's result; any check that returns false replaces it with
		/// FailOnWarning.
		/// </summary>
		private const bool FailOnError = true;
		private const bool FailOnWarning = false;

		/// <summary>
		/// Each service is resolved from the service container on first use of its property, not at
		/// construction.
		/// </summary>
		private readonly ILazy<IProjectItemFinder> _projectItemFinder = ServiceContainerCF.GetServiceLazy<IProjectItemFinder>();
		private readonly ILazy<IDataItemCountingService> _dataItemCountingService = ServiceContainerCF.GetServiceLazy<IDataItemCountingService>();
		private readonly ILazy<ICrossReferenceService> _crossReferenceService = ServiceContainerCF.GetServiceLazy<ICrossReferenceService>();

		/// <summary>
		/// Checks run by Validate in list order; a check returns false only to make the overall
		/// validation fail. Exposed through Validations, so entries a derived class adds run after
		/// these.
		/// </summary>
		private readonly IList<Func<bool>> _validations;
		private readonly PanelTypeGroup _panelTypeGroup;

		protected PanelTypeLimitationsProjectValidatorBase(PanelTypeGroup panelTypeGroup)
		{
			// Method groups bound here call this instance's virtual limit properties, so each
			// check reads the derived class's overrides when it runs.
			_validations = new List<Func<bool>>
				       {
					       ValidateAlarmsMaxNumber,
					       ValidateConnectedTagsMaxNumber,
					       ValidateScreensCount,
					       ValidateControllersCountLimitation,
					       ValidateActiveController,
					       ValidateDataLoggers,
					       ValidateDataLoggersItems,
					       ValidateActiveDataLoggers,
					       ValidateAlarmViewerRows,
					       ValidateAlarmDbMaxRows,
					       ValidateScreenObjectsLimit,
					       ValidatePollGroupInterval
				       };
			_panelTypeGroup = panelTypeGroup;
		}

		public override bool Validate()
		{
			// Reads the project on every call, so validation follows the currently loaded project.
			ITerminal terminal = ServiceContainerCF.GetService<IProjectManager>().Project.Terminal;
			// A validator built for another panel group passes without checking anything, so each
			// subclass acts only on its own family.
			if (GetTerminalPanelGroup(terminal) != _panelTypeGroup)
				return true;

			bool result = FailOnError;
			// Every check runs even after one fails, so all breaches reach the error list in one
			// pass; a single false is enough to make Validate return false.
			foreach (var validation in _validations)
				if (validation() == false)
					result = FailOnWarning;

			return result;
		}

		private PanelTypeGroup GetTerminalPanelGroup(ITerminal panel)
		{
			// X3 and S7 panels are folded into the Tx groups: with the Spark wizard group they
			// count as TxA, otherwise as TxB, and every other group is returned unchanged. For
			// example, an S7 panel with a non-Spark wizard group is checked against the TxB
			// limits.
			return panel.PanelTypeGroup == PanelTypeGroup.X3 || panel.PanelTypeGroup == PanelTypeGroup.S7 ? panel.ProjectWizardPanelGroup == ProjectWizardPanelGroup.Spark ? PanelTypeGroup.TxA : PanelTypeGroup.TxB : panel.PanelTypeGroup;
		}

		#region default values
		protected virtual int MaxAlarmItems => DefaultAlarmsMaxCount;
		/// <summary>
		/// Unlike the other limits this default is not zero: it comes from the data item counting
		/// service, so the tag check runs unless a subclass overrides it or the service reports
		/// zero.
		/// </summary>
		protected virtual int MaxConnectedTags => Terminal.MaxConnectedItems;
		protected virtual int MaxScreens => DefaultScreensMaxCount;
		protected virtual int MaxControllers => DefaultControllersMaxCount;
		protected virtual int MaxActiveControllers => DefaultControllersMaxCount;
		protected virtual int MaxDataLoggersCount => DefaultDataLoggersMaxCount;
		protected virtual int MaxDataLoggerItemsCount => DefaultDataLoggerItemsMaxCount;
		protected virtual int MaxDataLoggerDBItems => DefaultLogItemsInPanelMaxCount;
		protected virtual int MaxAlarmViewerRows => DefaultAlarmViewerRowsMaxCount;
		protected virtual int MaxAlarmRows => DefaultAlarmsInPanelMaxCount;
		protected virtual int MaxScreenObjects => DefaultScreenObjectsMaxCount;
		
		/// <summary>
		/// With the default false, a breach of these three limits is reported with the debug text
		/// filled with count and limit, and the check returns false; subclasses that return true
		/// use the preformatted warning text instead, and the check returns true.
		/// </summary>
		protected virtual bool FailIfAlarmLimitIsNotMet => FailOnWarning;
		protected virtual bool FailIfTagLimitIsNotMet => FailOnWarning;
		protected virtual bool FailIfScreenLimitIsNotMet => FailOnWarning;
		#endregion

		protected IList<Func<bool>> Validations => _validations;
		protected IProjectItemFinder ProjectItemFinder => _projectItemFinder.Value;
		private IDataItemCountingService Terminal => _dataItemCountingService.Value;
		private ICrossReferenceService CrossReferenceService => _crossReferenceService.Value;

		/// <summary>
		/// Returns true when expected is within limit, so equal values pass. Otherwise it adds an
		/// error list entry flagged with failRelease and returns failRelease itself. For example,
		/// 25000 alarm items against 20000 with failRelease true adds releaseResult and returns
		/// true; with false it formats debugResult with 25000 and 20000 and returns false.
		/// </summary>
		private bool HandleValidationResult(int expected, int limit, bool failRelease = ContinueOnFirstFail, string releaseResult = "", string debugResult = "")
		{
			if (expected <= limit)
				return true;

			var message = (failRelease ? releaseResult : string.Format(debugResult, expected, limit));
			ErrorListService.AddNewCompilerError(message, failRelease);
			return failRelease;
		}

		private bool ValidateAlarmsMaxNumber()
		{
                        if (MaxAlarmItems == 0)
                                return true;

                        // The null-conditional makes the whole chain null when no alarm server is
                        // found, so the count falls back to 0; otherwise items of all groups are
                        // totalled, e.g. groups of 10, 5 and 0 items give 15.
                        var alarmItemsCount = GlobalReferenceService.GetObject<IAlarmServer>(Names.ObjectNames.AlarmServerObjectName)?.AlarmGroups
                                                                         .SelectMany(ag => ag.AlarmItems)
                                                                         .Count() ?? 0;
                        return HandleValidationResult(alarmItemsCount, MaxAlarmItems, FailIfAlarmLimitIsNotMet,
			               string.Format(TextsIde.LimitValidationWarningAlarmItems, alarmItemsCount, MaxAlarmItems),
			               TextsIde.ValidationErrorNumberOfAlarmItems);
                }

		private bool ValidateConnectedTagsMaxNumber()
		{
			if (MaxConnectedTags == 0)
				return true;

			// The count comes from the counting service rather than from walking project items
			// here.
			var currentConnectedTags = Terminal.ConnectedDataItems;
			return HandleValidationResult(currentConnectedTags, MaxConnectedTags, FailIfTagLimitIsNotMet,
			               string.Format(TextsIde.LimitValidationWarningTags, currentConnectedTags, MaxConnectedTags),
			               TextsIde.ValidationErrorNumberOfTags);
		}

		private bool ValidateScreensCount()
		{
			if (MaxScreens == 0)
				return true;

			// Only screen designer project items are counted.
			var screensCount = ProjectItemFinder.GetProjectItems<ScreenDesignerProjectItem>().Count;
			return HandleValidationResult(screensCount, MaxScreens, FailIfScreenLimitIsNotMet,
			               string.Format(TextsIde.LimitValidationWarningScreens, screensCount, MaxScreens),
			               TextsIde.ValidationErrorNumberOfScreens);
		}

        /// <summary>
        /// Validates the controllers limitation
        /// </summary>
        private bool ValidateControllersCountLimitation()
        {
                // None of the validators below override MaxControllers, so for them this check
                // returns here.
                if (MaxControllers == 0)
                        return true;

                var controllersCount = ProjectItemFinder.GetProjectItems(typeof(DataSourceContainer)).Count;
                // Passes FailOnWarning, so a breach formats the controller text with count and
                // limit and returns false, failing Validate; releaseResult is empty because it is
                // used only when failRelease is true.
                return HandleValidationResult(controllersCount, MaxControllers, FailOnWarning, "",
			               TextsIde.ValidationErrorNumberOfControllers);
        }

		private bool ValidateActiveController()
		{
			if (MaxActiveControllers == 0)
				return true;

			// Only containers with IsActive set count toward the limit. TxC does not override
			// MaxActiveControllers, so for it this check is skipped.
			var activeControllers = GlobalReferenceService.GetObjects<IDataSourceContainer>(FilterOutDesignTimeDataLoggers).Count(c => c.IsActive);
			return HandleValidationResult(activeControllers, MaxActiveControllers, ContinueOnFirstFail,
			               string.Format(TextsIde.LimitValidationWarningActiveControllers, activeControllers, MaxActiveControllers));
		}

		/// <summary>
		/// Validate maximum number of DataLoggers
		/// </summary>
		private bool ValidateDataLoggers()
		{
			if (MaxDataLoggersCount == 0)
				return true;

			// Counts loggers only; their item totals are checked in ValidateDataLoggersItems.
			var dataLoggersCount = GlobalReferenceService.GetObjects<IDataLogger>(FilterOutDesignTimeDataLoggers).Length;
			return HandleValidationResult(dataLoggersCount, MaxDataLoggersCount, ContinueOnFirstFail, string.Format(TextsIde.LimitValidationWarningDataLoggers, dataLoggersCount, MaxDataLoggersCount));
		}

		/// <summary>
		/// Validate maximum number of DataLogger items
		/// </summary>
		private bool ValidateDataLoggersItems()
		{
			if (MaxDataLoggerItemsCount == 0)
				return true;

			// Log items are summed across all loggers, so two loggers with 60 and 50 items give
			// 110, which breaches a limit of 100.
			int dataLoggerItems = GlobalReferenceService.GetObjects<IDataLogger>(FilterOutDesignTimeDataLoggers).Sum(i => i.LogItems.Count);
			return HandleValidationResult(dataLoggerItems, MaxDataLoggerItemsCount, ContinueOnFirstFail, string.Format(TextsIde.LimitValidationWarningDbLogItems, dataLoggerItems, MaxDataLoggerItemsCount));
		}

		/// <summary>
		/// Validates MaxNumberOfItems Defined for a DataLogger
		/// </summary>
		private bool ValidateActiveDataLoggers()
		{
			if (MaxDataLoggerDBItems == 0)
				return true;
			// Checks each logger's configured MaxNumberOfLogItems against the per-logger limit.
			// All stops at the first false, but ValidateDataLoggerMaxItems passes
			// ContinueOnFirstFail and so returns true, letting every logger be checked and
			// reported.
			return GlobalReferenceService.GetObjects<IDataLogger>(FilterOutDesignTimeDataLoggers).All(ValidateDataLoggerMaxItems);
		}

		/// <summary>
		/// Validate maximum number of Alarm Viewer rows
		/// </summary>
		private bool ValidateAlarmViewerRows()
		{
			if (MaxAlarmViewerRows == 0)
				return true;

            // Each alarm viewer found by cross-reference is checked on its own MaximumAlarmEvents.
            // Results are discarded and the method returns true, so breaches only add error list
            // entries naming the viewer.
            foreach (IAlarmViewerCrossReferenceItem reference in CrossReferenceService.GetReferences<IAlarmViewerCrossReferenceItem>(CrossReferenceTypes.AlarmViewer.ToString()))
            {
                var maxAlarmEventsCount = reference.MaximumAlarmEvents;
                HandleValidationResult(maxAlarmEventsCount, MaxAlarmViewerRows, ContinueOnFirstFail,
                                       string.Format(TextsIde.LimitValidationWarningAlarmViewerRows, reference.TargetFullName, maxAlarmEventsCount,
                                                     MaxAlarmViewerRows));
            }

            return true;
		}

        /// <summary>
        /// Validate maximum number of Alarms
        /// </summary>
        private bool ValidateAlarmDbMaxRows()
		{
			if (MaxAlarmRows == 0)
				return true;

			// Uses the historical alarm server, not the one counted in ValidateAlarmsMaxNumber.
			var alarmServer = GlobalReferenceService.GetObject<IAlarmServer>(Names.ObjectNames.HistoricalAlarmServerObjectName);
			// With no server, no groups, or no items in any group, the row limit is not checked.
			if (alarmServer == null || alarmServer.AlarmGroups.All(x => !x.AlarmItems.Any()))
				return true;

			// Compares the server's configured maximum, not the number of alarms defined.
			var maxNumberOfAlarms = alarmServer.MaxNumberOfAlarms;
			return HandleValidationResult(maxNumberOfAlarms, MaxAlarmRows, ContinueOnFirstFail, string.Format(TextsIde.LimitValidationWarningAlarmDbMaxRows, maxNumberOfAlarms, MaxAlarmRows));
		}

		/// <summary>
		/// Validate maximum number of Screen Objects
		/// </summary>
		private bool ValidateScreenObjectsLimit()
		{
			if (MaxScreenObjects == 0)
				return true;

            // Each screen's object count is compared to the limit separately, and its screen name
            // goes into the message.
            foreach (IScreenObjectsCrossReferenceItem reference in CrossReferenceService.GetReferences<IScreenObjectsCrossReferenceItem>(CrossReferenceTypes.ScreenObjects.ToString()))
            {
                var screenObjectsCount = reference.ObjectsCount;
                HandleValidationResult(screenObjectsCount, MaxScreenObjects, ContinueOnFirstFail,
                                string.Format(TextsIde.LimitValidationWarningScreenObjects, reference.ScreenName, screenObjectsCount, MaxScreenObjects));

            }

			return true;
		}

		private bool ValidatePollGroupInterval()
		{
			// Has no limit property and no zero shortcut, so it runs for every project this
			// validator accepts.
			var globalController = GlobalReferenceService.GetObject<IGlobalController>(Names.ObjectNames.IndustrialGlobalControllerObject);
			if (globalController == null)
				return true;

			// Each poll group with an interval under 100 is reported with its name, interval and
			// the 100 bound; a null PollGroups yields nothing. For example, 50 is reported and 100
			// is not. The method always returns true.
			foreach (var pollGroup in globalController.PollGroups?.Where(pg => pg.Interval < 100) ?? Enumerable.Empty<IPollGroup>())
				ErrorListService.AddNewCompilerError(string.Format(TextsIde.LimitValidationWarningPollGroupInterval, pollGroup.Name, pollGroup.Interval, 100), ContinueOnFirstFail);
			return true;
		}

		/// <summary>
		/// Per-logger check used by ValidateActiveDataLoggers.
		/// </summary>
		private bool ValidateDataLoggerMaxItems(IDataLogger item)
		{
			return HandleValidationResult(item.MaxNumberOfLogItems, MaxDataLoggerDBItems, ContinueOnFirstFail,
			                              string.Format(TextsIde.LimitValidationWarningDbMaxRows, item.MaxNumberOfLogItems, MaxDataLoggerDBItems));
		}
	}

    /// <summary>
    /// Exported as IProjectValidator for TxA, which also covers X3 and S7 panels from the Spark
    /// wizard group. Setting the three fail flags to true means alarm, tag and screen breaches are
    /// reported with warning text and do not make Validate return false.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    sealed class TxALimitationsValidator : PanelTypeLimitationsProjectValidatorBase
    {
        /// <summary>
        /// The constructor only fixes the panel group; MaxControllers keeps its zero default, so
        /// the controller count check is skipped.
        /// </summary>
        private TxALimitationsValidator() : base(PanelTypeGroup.TxA) { }

        #region Specific configs
        protected override bool FailIfAlarmLimitIsNotMet => true;
        protected override bool FailIfTagLimitIsNotMet => true;
        protected override bool FailIfScreenLimitIsNotMet => true;
        protected override int MaxAlarmItems => 20000;
        protected override int MaxActiveControllers => 52;
        protected override int MaxScreens => 10000;
        protected override int MaxConnectedTags => 1000;
        protected override int MaxDataLoggersCount => 10;
        protected override int MaxDataLoggerItemsCount => 100;
        protected override int MaxDataLoggerDBItems => 500000;
        protected override int MaxAlarmViewerRows => 10000;
        protected override int MaxAlarmRows => 16384;
        protected override int MaxScreenObjects => 20000;
        #endregion
    }

    /// <summary>
    /// Same shape as TxA with higher alarm, tag and alarm viewer limits; it is also where X3 and S7
    /// panels outside the Spark wizard group are checked.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    sealed class TxBLimitationsValidator : PanelTypeLimitationsProjectValidatorBase
    {
        private TxBLimitationsValidator() : base(PanelTypeGroup.TxB) { }

        #region Specific configs
        protected override bool FailIfAlarmLimitIsNotMet => true;
        protected override bool FailIfTagLimitIsNotMet => true;
        protected override bool FailIfScreenLimitIsNotMet => true;
        protected override int MaxAlarmItems => 40000;
        protected override int MaxActiveControllers => 52;
        protected override int MaxScreens => 10000;
        protected override int MaxConnectedTags => 3000;
        protected override int MaxDataLoggersCount => 10;
        protected override int MaxDataLoggerItemsCount => 100;
        protected override int MaxDataLoggerDBItems => 500000;
        protected override int MaxAlarmViewerRows => 20000;
        protected override int MaxAlarmRows => 16384;
        protected override int MaxScreenObjects => 20000;

        #endregion
    }

    /// <summary>
    /// Leaves MaxActiveControllers at zero, so active controllers are not checked, and raises most
    /// other limits above TxB's.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    sealed class TxCLimitationsValidator : PanelTypeLimitationsProjectValidatorBase
    {
        private TxCLimitationsValidator() : base(PanelTypeGroup.TxC) { }

        #region Specific configs
        protected override bool FailIfAlarmLimitIsNotMet => true;
        protected override bool FailIfTagLimitIsNotMet => true;
        protected override bool FailIfScreenLimitIsNotMet => true;
        protected override int MaxAlarmItems => 90000;
        protected override int MaxScreens => 20000;
        protected override int MaxConnectedTags => 4000;
        protected override int MaxDataLoggersCount => 50;
        protected override int MaxDataLoggerItemsCount => 500;
        protected override int MaxDataLoggerDBItems => 2000000;
        protected override int MaxAlarmViewerRows => 20000;
        protected override int MaxAlarmRows => 50000;
        protected override int MaxScreenObjects => 30000;
        #endregion
    }

    /// <summary>
    /// Overrides only the connected tag limit and its fail flag; every other check keeps its zero
    /// default and returns at once.
    /// </summary>
    [Export(typeof(IProjectValidator))]
    sealed class X3LimitationsValidator : PanelTypeLimitationsProjectValidatorBase
    {
        private X3LimitationsValidator() : base(PanelTypeGroup.X3) { }

        #region Specific configs
        protected override bool FailIfTagLimitIsNotMet => true;
        protected override int MaxConnectedTags => 4000;
        #endregion
    }
}
