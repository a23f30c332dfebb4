using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.ProgressBar;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.DelayInput
{
    public class DelayInputView : System.Windows.Forms.Form, IDelayInputProgressWindow
    {
        #region Singleton
        /// <summary>
        /// Static Field in which the single instance of this class is stored
        /// </summary>
        private static DelayInputView uniqueInstance;

        /// <summary>
        /// Gets the single object instance of <see cref="DelayInputView"/>.
        /// </summary>
        /// <value>An <see cref="DelayInputView"/> 
        /// representing the single instance of the class.</value>
        public static DelayInputView Instance
        {
            get
            {
                if (uniqueInstance == null)
                {
                    uniqueInstance = new DelayInputView();
                }

                return uniqueInstance;
            }
        }


        /// <summary>
        /// Privated constructor, requried for singleton pattern
        /// </summary>
        private DelayInputView()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Holds reference to the main screen.
        /// </summary>
        private IMainScreen mainScreen;

        private IMainScreen MainScreen
        {
            get
            {
                if (this.mainScreen == null)
                {
                    IScreenManager screenManager = ServiceContainerCF.GetService<IScreenManager>();
                    this.mainScreen = screenManager.MainScreen;                
                }
                return this.mainScreen;
            }
        }

        /// <summary>
        /// Holds reference to the NativeAPI.
        /// </summary>
        private INativeAPI nativeAPI;

        /// <summary>
        /// Gets a reference to the NativeAPI service.
        /// </summary>
        private INativeAPI NativeAPI
        {
            get
            {
                if (this.nativeAPI == null)
                {
                    this.nativeAPI = ServiceContainerCF.GetService<INativeAPI>();
                }
                return this.nativeAPI;
            }
        }
        #endregion

        #region Protected Methods
        /// <remarks>This method is permitted to call from an access thread.</remarks>
        protected virtual void Initialize(IDelayInputLogic logic)
        {
            this.CustomInitializeComponent();
        }
        #region IDelayInputProgressWindow Members
        void IDelayInputProgressWindow.Initialize(IDelayInputLogic logic)
        {
            this.Initialize(logic);
        }
        #endregion

        /// <remarks>This method is permitted to call from an access thread.</remarks>
        protected virtual void Show(int screenPositionLeft, int screenPositionTop)
        {
            this.CustomInitializeComponent();
            this.Show();
            this.Location = new System.Drawing.Point(screenPositionLeft, screenPositionTop);
            this.MainScreen.Focus();
        }

        #region IDelayInputProgressWindow Members
        void IDelayInputProgressWindow.Show(int screenPositionLeft, int screenPositionTop)
        {
            this.Show(screenPositionLeft, screenPositionTop);
        }
        #endregion
        #endregion
        #region Fields
        private System.ComponentModel.IContainer components = null;
        private CustomProgressBar progressBar;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// .NET Standard dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Hide
        /// <remarks>This method is permitted to call from an access thread.</remarks>
        void IDelayInputProgressWindow.Hide()
        {
            this.Hide();
        }
        #endregion

        #region CaptureMouseInput
        /// <remarks>This method is permitted to call from an access thread.</remarks>
         void IDelayInputProgressWindow.CaptureMouseInput()
        {
            this.Capture = true;
        }
        #endregion

        #region ReleaseMouseInput
        /// <remarks>This method is permitted to call from an access thread.</remarks>
         void IDelayInputProgressWindow.ReleaseMouseInput()
        {
            this.Capture = false;
        }
        #endregion

        #region Height
        /// <remarks>This method must be called from the UI thread.</remarks>
        int IDelayInputProgressWindow.Height
        {
            get
            {
                return this.Height;
            }
        }
        #endregion

        #region Width
        /// <remarks>This method must be called from the UI thread.</remarks>
        int IDelayInputProgressWindow.Width
        {
            get
            {
                return this.Width;
            }
        }
        #endregion

        #region IncreaseProgress
        /// <remarks>This method must be called from the UI thread.</remarks>
        void IDelayInputProgressWindow.IncreaseProgress(int percentage)
        {
            this.RefreshProgressBar(percentage);
        }
        #endregion

        #region RefreshProgressBar
        /// <summary>
        /// Sets the value of the progress bar and redraws it.
        /// </summary>
        /// <remarks>
        /// RefreshProgressBar is permitted to call from an access thread.
        /// </remarks>
        /// <param name="percentage">The new value of the progress bar (in percent).</param>
        private void RefreshProgressBar(int percentage)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action<int>(this.RefreshProgressBar), percentage);
                return;
            }
            
            this.progressBar.Value = percentage;
            this.progressBar.Invalidate();
        }
        #endregion

        #region CustomInitializeComponent
        /// <summary>
        /// Sets the size of the window and resets the progress bar.
        /// </summary>
        private void CustomInitializeComponent()
        {
            this.Size = new System.Drawing.Size(64, 12);
            this.progressBar.Size = this.Size;
            this.progressBar.Value = 0;
            this.progressBar.Maximum = 100;
        }
        #endregion
        #region DesignerGeneratedCode

        /// <remarks>
        /// The following procedure is required by the Designer; It can be modified using the Designer.  Do not modify it using the code editor.
        /// </remarks>
        private void InitializeComponent()
        {
            this.progressBar = new Peldevio.ApplicationFramework.Common.ProgressBar.CustomProgressBar();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.BackColor = System.Drawing.Color.White;
            this.progressBar.BarColor = System.Drawing.Color.FromArgb(30, 28, 114);
            this.progressBar.BarGradientColor = System.Drawing.Color.FromArgb(45, 42, 171);
            this.progressBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.progressBar.DrawStyle = Peldevio.ApplicationFramework.Common.ProgressBar.DrawStyle.Gradient;
            this.progressBar.GradientStyle = Peldevio.ApplicationFramework.Common.ProgressBar.GradientStyle.Middle;
            this.progressBar.Minimum = 0;
            this.progressBar.ShowValueText = false;
            this.progressBar.ShowPercentValueText = false;
            // 
            // DelayInputView
            // 
            this.FormBorderStyle = FormBorderStyle.None;
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Name = "DelayInputView";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
