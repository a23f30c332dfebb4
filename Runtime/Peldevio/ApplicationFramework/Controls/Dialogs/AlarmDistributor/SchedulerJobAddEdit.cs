using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor
{
	public partial class SchedulerJobAddEdit : FormBase
	{
		private readonly ISchedulerJob _schedulerJob;
		private readonly IRoute _route;

		/// <summary>
		/// Initialization of the new scheduler job without parameters
		/// </summary>
		public SchedulerJobAddEdit(IRoute Route)
		{
			InitializeComponent();

			this.ApplyResourcesOnForm();

			_route = Route;

			SetupDefaultValues();
		}

		/// <summary>
		/// Initialization of the edited scheduler job
		/// </summary>
		public SchedulerJobAddEdit(ISchedulerJob SchedulerJob, IRoute Route)
			: this(Route)
		{
			_schedulerJob = SchedulerJob;
			ProcessGetValues();
		}

		/// <summary>
		/// Setup default values
		/// </summary>
		private void SetupDefaultValues()
		{
			SetupWindowSizeAndPosition();

			#region Period
			//sets the dropdownstyle to readonly
			_schedulerJobPeriodsListCB.DropDownStyle = ComboBoxStyle.DropDownList;
			//adds "daily" to the combobox
			_schedulerJobPeriodsListCB.Items.Add(SchedulerJobPeriods.Daily);
			//adds "once" to the combobox
			_schedulerJobPeriodsListCB.Items.Add(SchedulerJobPeriods.Once);
			//sets the first item of the combobox as selected
			_schedulerJobPeriodsListCB.SelectedIndex = 0;
			#endregion

			#region Days
			//sets the dropdownstyle to readonly
			_schedulerJobDayComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			//adds the next 7 days to the combobox
			for (int i = 0; i < 7; i++)
			{
				_schedulerJobDayComboBox.Items.Add(DateTime.Now.AddDays(i).DayOfWeek.ToString());
			}
			//sets the first item of the combobox as selected
			_schedulerJobDayComboBox.SelectedIndex = 0;
			#endregion

			//sets the name of the scheduler job
			_schedulerJobNameTxt.Text = String.Format(TextsCF.DailyScheduledTime.GetTranslation(), DateTime.Now.ToLongTimeString().Replace(":", String.Empty));
		}

		/// <summary>
		/// Sets all the values of a scheduler job into the dialog
		/// </summary>
		private void ProcessGetValues()
		{
			if (_schedulerJob == null)
				return;

			Text = TextsCF.SchedulerJobEdit.GetTranslation();

			_schedulerJobNameTxt.Text = _schedulerJob.DescriptiveName;
			_schedulerJobPeriodsListCB.Text = Convert.ToString(_schedulerJob.Period);
			_schedulerJobDayComboBox.Text = Convert.ToString(_schedulerJob.Day);
			_schedulerJobAtDateTimePicker.Value = Convert.ToDateTime(_schedulerJob.StartTime.ToLongTimeString());
			_schedulerJobAtTimePicker.Value = Convert.ToDateTime(_schedulerJob.StopTime.ToLongTimeString());
		}

		/// <summary>
		/// Saves or adds the scheduler job
		/// </summary>
		private void SaveScheduler()
		{
			if (_schedulerJob == null)
			{
				ProcessSetValues();
			}
			else
			{
				ProcessEditValues();
			}
		}

		/// <summary>
		/// Sets all the values of a new scheduler job
		/// </summary>
		private void ProcessSetValues()
		{
			//adds a scheduler job to the routetreecollection
			_route.AddSchedulerJob((_route.GetSchedulerJobName()),
				(SchedulerJobPeriods)Enum.Parse(typeof(SchedulerJobPeriods), _schedulerJobPeriodsListCB.SelectedItem.ToString(), true),
				DateTime.Now.AddDays(_schedulerJobDayComboBox.SelectedIndex).DayOfWeek, _schedulerJobAtDateTimePicker.Value,
				_schedulerJobAtTimePicker.Value);
		}

		/// <summary>
		/// Sets all the values of an edited scheduler job
		/// </summary>
		private void ProcessEditValues()
		{
			_schedulerJob.Period = (SchedulerJobPeriods)Enum.Parse(typeof(SchedulerJobPeriods), _schedulerJobPeriodsListCB.Text, true);
			_schedulerJob.Day = DateTime.Now.AddDays(_schedulerJobDayComboBox.SelectedIndex).DayOfWeek;
			_schedulerJob.StartTime = _schedulerJobAtDateTimePicker.Value;
			_schedulerJob.StopTime = _schedulerJobAtTimePicker.Value;
		}

		/// <summary>
		/// Cancel Button was clicked.
		/// </summary>
		private void _cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// OK Button was clicked.
		/// </summary>
		private void _okButton_Click(object sender, EventArgs e)
		{
			DateTime start = Convert.ToDateTime(_schedulerJobAtDateTimePicker.Value);

			//checks if the start time is later than the stop time
			if (start.Ticks - Convert.ToDateTime(_schedulerJobAtTimePicker.Value).Ticks > 0)
			{
				//Show the Error Message, then END the Method here
				MessageBox.Show(TextsCF.ErrorMessageSchedulerTime.GetTranslation(), TextsCF.ValidationError.GetTranslation(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}

			//Save this scheduler job
			SaveScheduler();
			Close();
		}

		/// <summary>
		///     When the period is daily or when once it is enabled or disabled to disable
		///     the day property of the scheduler job
		/// </summary>
		private void _schedulerPeriodChanged(object sender, EventArgs e)
		{
			_schedulerJobDayComboBox.Enabled = _schedulerJobPeriodsListCB.Text == SchedulerJobPeriods.Once.ToString();
		}
	}
}
