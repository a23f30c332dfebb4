using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Peldevio.ApplicationFramework.Common.Utilities;


namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// A small class to show a hourglass in the screen middle.
    /// </summary>
    public class HourGlassWindow : System.Windows.Forms.Form
    {
        #region fields
        private Bitmap hourGlassImage;
        private System.ComponentModel.IContainer components;
        #endregion

        #region constructor, destructor
        /// <summary>
        /// creates a new instance of HourGlass-Window.
        /// </summary>
        public HourGlassWindow()
        {
            InitializeComponent();
            hourGlassImage = LoadHourGlassImageFromFile();
        }
        #endregion

        #region methods
		/// <summary>
		/// Shows the specific Window
		/// </summary>
        public void ShowWindow()
        {
            // Without the bitmap the window keeps the 50x50 designer size, and OnPaint draws
            // nothing.
            if (hourGlassImage != null)
            {
                this.Width = hourGlassImage.Width;
                this.Height = hourGlassImage.Height;
            }

            // Centres the window on the primary screen. For example, a 240x320 screen and a 50x50
            // window give the location (95, 135).
            this.Location = new Point((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);  

            this.Show();
        }

        /// <summary>
        /// Since the HourGlass was designed to be drawn without a backgound repainting method the only way to show the hourglass on the 
        /// windows form was to overwrite the onpaintbackground event and do nothing
        /// </summary>
        /// <param name="e">
        /// a standard value on the onpaintbackground event
        /// </param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do not execute the background code, because this would cover the
            // control with a grey windows background
        }

        /// <summary>
        /// Draws the Image of the Hour Glass to the screen.
        /// </summary>
        /// <param name="e">
        /// a standard value of the onpaint-event
        /// </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (hourGlassImage != null)
            {
                ImageAttributes attribute = new ImageAttributes();

                try
                {
                    // The top-left pixel is the colour key: every pixel of that colour is left
                    // undrawn. Since the background is never painted either, whatever lies behind
                    // the window shows through there.
                    Color transparentColor = hourGlassImage.GetPixel(0, 0);
                    attribute.SetColorKey(transparentColor, transparentColor);
                    Rectangle rect = new Rectangle(0, 0, hourGlassImage.Width, hourGlassImage.Height);
                    e.Graphics.DrawImage(hourGlassImage, rect, 0, 0, hourGlassImage.Width, hourGlassImage.Height, GraphicsUnit.Pixel, attribute);
                    // The finally block disposes the attributes even if GetPixel or DrawImage
                    // throws.
                    attribute.ClearColorKey();
                }

                finally
                {
                    if (attribute != null)
                    {
                        attribute.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged ressource on the Imagefile
        /// </summary>
        /// <param name="disposing">
        /// A standard boolean value on the windows form dispose event
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (hourGlassImage != null)
                {
                    // The field is cleared before the image is disposed, so a paint that comes
                    // later sees null instead of a disposed bitmap.
                    Bitmap img = hourGlassImage;
                    hourGlassImage = null;
                    img.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing); 
        }

        /// <summary>
        /// Loads the hourglass.bmp file from the local file system.
        /// </summary>
        /// <returns>
        /// Returns the loaded image as a bitmap, or null if the file does not exist in the local system.
        /// </returns>
        private Bitmap LoadHourGlassImageFromFile()
        {
            PlatformID platform = Environment.OSVersion.Platform;

            // The file is looked up only on Windows CE. On any other platform the method returns
            // null and the window shows blank.
            if (platform == PlatformID.WinCE)
            {
                string appPath = Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.ExecutablePath;
                string appName = System.IO.Path.GetFileName(appPath);

                // Removes the file name from the executable path to get its folder. If the same
                // name also appears earlier in the path, IndexOf finds that earlier match and the
                // folder is wrong.
                string path = System.IO.Path.Combine(appPath.Remove(appPath.IndexOf(appName), appName.Length), "hourglass.bmp");

                if (System.IO.File.Exists(path))
                {
                    return new Bitmap(path);
                }
            }

            return null;
        }
        #endregion

        #region code generated by the windows forms editor
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // hourGlass
            // 
            this.AutoScroll = true;
            this.MaximizeBox = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.MinimizeBox = false;
            this.TopMost = true;
            this.Location = new System.Drawing.Point(198, 197);
            this.Text = "HourGlassWindow";
            this.ControlBox = false;
            this.Name = "HourGlassWindow";
            this.ResumeLayout(false);
            this.ClientSize = new System.Drawing.Size(50, 50);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        }
        #endregion




    }
}
