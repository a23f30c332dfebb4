/*
 * Runs the IDE welcome screen as a tool registered under two service interfaces, and when run it
 * asks the UI bootstrapper service to start the UI. Through one interface, callers show or hide
 * the screen, open a project, and subscribe to window activation. The other interface exposes a
 * greeting event that fires once. The window field is set only when the screen is shown, and hide
 * and open-project act on whatever window it holds.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.WelcomeScreen
{
    [PeldevioTool]
    [DependentUpon(typeof(Ribbon.RibbonTool), typeof(ProjectManager.ProjectManager), typeof(Registration.RegistrationService), typeof(WindowManager.WindowManager))]
    public class WelcomeScreenTool : ToolBaseIde, IWelcomeScreenService, IWelcomeScreenGreetingService
    {
		#region Members

		private WelcomeScreen _welcomeScreen;
        private bool _firstTime;

        /// <summary>
        /// Private events over delegate fields let the explicit interface events below forward
        /// their subscribers here.
        /// </summary>
        private event EventHandler FirstTime
        {
            add => _firstTimeHandlers += value;
            remove => _firstTimeHandlers -= value;
        }
		private EventHandler _firstTimeHandlers;

		private event EventHandler WelcomeScreenActive
		{
			add => _welcomeScreenActiveHandlers += value;
			remove => _welcomeScreenActiveHandlers -= value;
		}
		private EventHandler _welcomeScreenActiveHandlers;

		#endregion Members
		/// <summary>
		/// Initializes a new instance of the <see cref="WelcomeScreenTool"/> class.
		/// </summary>
		public WelcomeScreenTool()
        {
            // Starts true so that the first greeting reaches subscribers; FirstTimeCheck clears
            // it.
            _firstTime = true;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IWelcomeScreenService>(this);
            RegisterService<IWelcomeScreenGreetingService>(this, false);
        }

		protected override void Init()
		{
            base.Init();
			Name = CommonStringResources.WelcomeScreen;
		}

		protected override void Run()
        {
            base.Run();
            var welcomeScreenProvider = ServiceContainerCF.GetService<IUiBootstrapperService>();
            welcomeScreenProvider.StartUi();
        }

        event EventHandler IWelcomeScreenGreetingService.FirstGreeting
        {
            add => FirstTime += value;
            remove => FirstTime -= value;
        }

        [DebuggerStepThrough]
        void IWelcomeScreenGreetingService.FireGreeting()
        {
            FirstTimeCheck();
        }

        /// <summary>
        /// Subscribers run only on the first call; the flag is cleared afterwards either way, so
        /// later calls raise nothing and late subscribers never hear the greeting.
        /// </summary>
        private void FirstTimeCheck()
		{
			if (_firstTime)
			{
				_firstTimeHandlers?.Fire(this, new EventArgs());
			}
			_firstTime = false;
		}

		protected void FireWelcomeScreenActive()
		{
			_welcomeScreenActiveHandlers?.Invoke(this, EventArgs.Empty);
		}

		protected void ShowWelcomeScreen()
        {
            // Each call creates a new window and replaces the field, so a later hide or
            // open-project targets the newest window.
            _welcomeScreen = new WelcomeScreen();

            _welcomeScreen.Activated += WelcomeScreenActived;
            _welcomeScreen.Closed += WelcomeScreenClosed;

            // Queued on the window's dispatcher at Render priority, so the modal ShowDialog runs
            // later instead of blocking this caller.
            _welcomeScreen.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Render,
                (System.Action)WelcomeScreenShowDialog);
        }

		private void WelcomeScreenClosed(object sender, EventArgs e)
		{
            // Detaching both handlers stops the closed window's events from reaching this tool;
            // the field still refers to that window.
            _welcomeScreen.Activated -= WelcomeScreenActived;
            _welcomeScreen.Closed -= WelcomeScreenClosed;
        }

		private void WelcomeScreenActived(object sender, EventArgs e)
		{
			FireWelcomeScreenActive();
		}

		private void WelcomeScreenShowDialog()
		{
			_welcomeScreen.MakeMainWindowOwner();
			_welcomeScreen.ShowDialog();            
		}

		protected void HideWelcomeScreen()
		{
			// A null field fails this check, so hiding before any show does nothing.
			if (_welcomeScreen is IDisposable)
			{
                _welcomeScreen.Hide();
            }
		}
        
        void IWelcomeScreenService.ShowWelcomeScreen()
        {
            ShowWelcomeScreen();
        }

        void IWelcomeScreenService.HideWelcomeScreen()
        {
            HideWelcomeScreen();
        }

        void IWelcomeScreenService.OpenProject(string projectFile)
        {
            // Without a shown window there is nothing to open through, so the call is ignored.
            if (_welcomeScreen == null)
                return;

            _welcomeScreen.OpenProjectHideWelcomeScreen(projectFile);
        }

        event EventHandler IWelcomeScreenService.WelcomeScreenActive
        {
            add => WelcomeScreenActive += value;
            remove => WelcomeScreenActive -= value;
        }
    }
}
