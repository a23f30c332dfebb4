using System.ComponentModel;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
	/// Technical class for writing messages to a destination e.g. printer, email, web server, file.
	/// </summary>
	public class OutputDevice : IOutputDevice, INotifyPropertyChanged, IAdditionalStorage
	{
        #region Constructors

        /// <summary>
        /// Creates a new output device.
        /// </summary>
        public OutputDevice()
        {
            this.notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
        }

        #endregion

		#region Methods

		/// <summary>
		/// WriteText
		/// </summary>
        protected virtual void WriteText(string text)
        {
            
        }

        /// <summary>
        /// Loads the specified source path.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="fileName">Name of the file.</param>
        protected virtual void Load(string sourcePath, string fileName)
	    {
	    }

		/// <summary>
		/// Saves the specified destination path.
		/// </summary>
		/// <param name="destinationPath">The destination path.</param>
		/// <param name="fileName">Name of the file.</param>
        protected virtual void Save(string destinationPath, string fileName)
	    {
	    }

        /// <summary>
        /// Deletes the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file.</param>
	    protected virtual void Delete(string path, string fileName)
	    {
	    }

        /// <summary>
        /// Gets the output device related referenced assemblies.
        /// </summary>
        /// <returns></returns>
        protected virtual string[] GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return NoFiles;
        }

        /// <summary>
        /// Gets the output device related source files.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="buildTarget">Target build platform</param>
        /// <returns>
        /// List of source files.
        /// </returns>
        protected virtual string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return NoFiles;
        }

        /// <summary>
        /// Gets the output device related source directories.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="buildTarget">Target build platform</param>
        /// <returns>
        /// List of directories.
        /// </returns>
        protected virtual string[] GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return NoFiles;
        }

        /// <summary>
        /// Gets the output device source folders which should be ignored.
        /// </summary>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="buildTarget">Target build platform</param>
        /// <returns>
        /// List of file patterns.
        /// </returns>
        protected virtual string[] GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
        {
            return NoFiles;
        }

        protected virtual string[] GetSimulationFiles(TargetPlatform buildTarget)
        {
            return NoFiles;
        }
        #endregion

		#region Properties

        public string Name
        {
            get { return this.deviceName; }
            set
            {
                if (this.deviceName == value)
                    return;

                this.deviceName = value;
                FirePropertyChanged(StringResolver.Resolve("", 59195));
            }
        }

        public int BufferSize
        {
            get { return this.bufferSize; }
            set
            {
                if (this.bufferSize == value)
                    return;

                this.bufferSize = value;
                FirePropertyChanged(StringResolver.Resolve("", 61870));
            }
        }
        #endregion

        #region Implementation of INotifyPropertyChanged

        /// <remarks/>
        protected event PropertyChangedEventHandler PropertyChanged
        {
          add { this.notifyPropertyChangedHelper.PropertyChanged += value; }
          remove { this.notifyPropertyChangedHelper.PropertyChanged -= value; }
        }
		/// <remarks/>
        protected void FirePropertyChanged(string propertyName)
        {
            if (notifyPropertyChangedHelper != null)
                this.notifyPropertyChangedHelper.FirePropertyChanged(propertyName);
        }

        #endregion

        #region Implementation of IOutputDevice

        string IOutputDevice.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        int IOutputDevice.BufferSize
        {
            get { return BufferSize; }
            set { BufferSize = value; }
        }

        void IOutputDevice.WriteText(string text)
        {
            WriteText(text);
        }
        #endregion

        #region Implementation of INotifyPropertyChanged

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion

        #region Additional storage Members

        void IAdditionalStorage.Load(string sourcePath, string fileName)
        {
            this.Load(sourcePath, fileName);
        }

        void IAdditionalStorage.Save(string destinationPath, string fileName)
        {
            this.Save(destinationPath, fileName);
        }

        void IAdditionalStorage.Delete(string path, string fileName)
        {
	        this.Delete(path, fileName);
        }

        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return this.GetReferencedAssemblies(buildTarget);
        }

        string[] IAdditionalStorage.GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return this.GetBuildFiles(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return this.GetBuildDirectories(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
        {
            return this.GetFilesToIgnore(sourcePath, buildTarget);
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform buildTarget)
        {
            return this.GetSimulationFiles(buildTarget);
        }

        #endregion

        #region Fields

        private static readonly string[] NoFiles = new string[0];
        private string deviceName;
        private int bufferSize;
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;

        #endregion
    }
}
