using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.IO;
using log4net;
using Peldevio.ApplicationFramework.Interop.PropertyBag;

namespace Peldevio.ApplicationFramework.Tools.DriverProperties
{
    public class DriverPropertiesServiceCF : IDriverPropertiesServiceCF
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(
             System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverPropertiesServiceCF" /> class.
        /// </summary>
        public DriverPropertiesServiceCF()
        {
        }

        #endregion

        #region Public Properties

        private BEPropertyBag PropertyBag
        {
            get
            {
                return new BEPropertyBagClass();
            }
        }

        #endregion

        #region Private Methods

        private string GetFilePath(string path, string fileName)
        {
            return Path.Combine(path, Path.ChangeExtension(fileName, BEPropertyBag.DriverPropertiesFileExtension));
        }

        #endregion

        #region IDriverPropertiesServiceCF Members

        /// <summary>
        /// delete properties from storage file
        /// </summary>
        /// <param name="path">the path of the properties file</param>
        /// <param name="fileName">the name of the properties file</param>
        protected virtual void DeleteProperties(string path, string fileName)
        {
            File.Delete(GetFilePath(path, fileName));
        }

        /// <summary>
        /// Save the properties to a file
        /// </summary>
        /// <param name="destinationPath">the folder path to store the properties file</param>
        /// <param name="fileName">the name of the properties file</param>
        /// <param name="dataSourceContainer">object to store the properties</param>
        protected virtual void SaveProperties(string destinationPath, string fileName, IDataSourceContainer dataSourceContainer)
        {
            var objectOfDriverSetting = dataSourceContainer.DriverObject;
            if (objectOfDriverSetting is null)
                return;

            var fullPath = GetFilePath(destinationPath, fileName);

            var dataSourceContainerName = dataSourceContainer.Name;
            PropertyBag.SaveObjectToFile(fullPath, objectOfDriverSetting, dataSourceContainerName);
        }

        /// <summary>
        /// Load the properties from a file.
        /// </summary>
        /// <param name="sourcePath">the folder path to store the properties file</param>
        /// <param name="fileName">the name of the properties file</param>
        /// <param name="dataSourceContainer">the object to load the properties.</param>
        protected virtual bool LoadProperties(string sourcePath, string fileName,
             IDataSourceContainer dataSourceContainer)
        {
            var objectOfDriverSetting = dataSourceContainer.DriverObject;
            if (objectOfDriverSetting is null)
                return false;

            var fullPath = GetFilePath(sourcePath, fileName);

            if (!File.Exists(fullPath))
            {
                log.Error(String.Format("Cannot find the properties file: {0}", fullPath));
                return false;
            }
            try
            {
                PropertyBag.LoadObjectFromFile(fullPath, objectOfDriverSetting);
            }
            catch (ArgumentException expCast)
            {
                log.Error(String.Format("Cannot build the property service, file may be corrupted: {0}", fullPath),
                    expCast);
                return false;
            }
            catch (System.Runtime.InteropServices.COMException expCast)
            {
                log.Error(String.Format("Cannot build the property service, file may be corrupted: {0}", fullPath),
                    expCast);
                return false;
            }
            return true;
        }

        void IDriverPropertiesServiceCF.SaveProperties(string destinationPath, string fileName, IDataSourceContainer dataSourceContainer)
        {
            SaveProperties(destinationPath, fileName, dataSourceContainer);
        }

        bool IDriverPropertiesServiceCF.LoadProperties(string sourcePath, string fileName, IDataSourceContainer dataSourceContainer)
        {
            return LoadProperties(sourcePath, fileName, dataSourceContainer);
        }

        void IDriverPropertiesServiceCF.DeleteProperties(string path, string fileName)
        {
            DeleteProperties(path, fileName);
        }

        #endregion
    }
}
