using System;
using System.Threading;
using System.Runtime.InteropServices;
using log4net;
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Custom Clipboard which supports .NET objects.
    /// </summary>
    public static class PeldevioClipboard
    {
        #region Private Fields
        /// <summary>
        /// These fields carry input and output between the calling thread and the worker STA
        /// thread, so calls from two threads at once can overwrite each other's values.
        /// </summary>
        private static string outputString;
        private static IDataObject outputDataObject;

        private static object outputData;
        private static string formatParam;

        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(PeldevioClipboard));
        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets whether the clipboard is empty or not.
        /// </summary>
        public static bool IsEmpty
        {
            get
            {
                try
                {
                    // check Screen clipboard format
                    IDataObject iData = System.Windows.Clipboard.GetDataObject();
                    // Either custom format counts as content even when no text is present.
                    if (iData != null && iData.GetDataPresent(ScreenDataObject.ClipboardFormat) ||
                        iData != null && iData.GetDataPresent(PropertiesDataObject.ClipboardFormat))
                    {
                        return false;
                    }
                    // check clipboard text
                    return !System.Windows.Clipboard.ContainsText();
                }
                catch (Exception ex)
                {
                    // Clipboard access errors, such as another process holding it open, are logged
                    // and the clipboard is reported as empty.
                    LOGGER.Debug("@ PeldevioClipboard.IsEmpty", ex);
                }
                return true;
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Gets the data in the clipboard.
        /// </summary>
        /// <remarks>This method should be called in an unstarted and STA thread.</remarks>
        private static void GetData()
        {
            try
            {
                // Collects garbage first so unreferenced clipboard objects from earlier reads are
                // released before new data is fetched.
                GC.Collect();
                // The format requested by the caller is used when one is given; otherwise the screen
                // format wins over the properties format when both are present.
                if (!string.IsNullOrEmpty(formatParam))
                {
                    if (System.Windows.Clipboard.ContainsData(formatParam))
                    {
                        outputData = System.Windows.Clipboard.GetData(formatParam);
                    }
                }
                else if (System.Windows.Clipboard.ContainsData(ScreenDataObject.ClipboardFormat))
                {
                    outputData = System.Windows.Clipboard.GetData(ScreenDataObject.ClipboardFormat);
                }
                else if (System.Windows.Clipboard.ContainsData(PropertiesDataObject.ClipboardFormat))
                {
                    outputData = System.Windows.Clipboard.GetData(PropertiesDataObject.ClipboardFormat);
                }

                // Text is read independently of the object formats, so both outputs may be filled
                // by one call.
                if (System.Windows.Clipboard.ContainsText())
                {
                    outputString = System.Windows.Clipboard.GetText();
                }
                else
                {
                    outputString = string.Empty;
                }
            }
            catch (OutOfMemoryException ex)
            {
                LOGGER.Error("OutOfMemory at GetData()", ex);
            }
            catch (Exception ex)
            {
                LOGGER.Error("GetData()", ex);
            }
        }

        /// <summary>
        /// Gets all the data in the clipboard.
        /// </summary>
        private static void GetAllData()
        {
            try
            {
                GC.Collect();
                IDataObject iDataObj = System.Windows.Clipboard.GetDataObject();

                if(iDataObj == null)
                {
                    return;
                }

                // Passing true also asks for formats the data object can convert to, so one
                // payload may be copied under several names.
                string[] formats = iDataObj.GetFormats(true);
                foreach (string format in formats)
                {
                    object data = iDataObj.GetData(format);
                    if (data != null)
                    {
                        // The last argument false stops the target from adding auto-converted
                        // formats of its own.
                        outputDataObject.SetData(format, data, false);
                    }
                }
            }
            catch (OutOfMemoryException ex)
            {
                LOGGER.Error("OutOfMemory at GetAllData()", ex);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and leaves outputDataObject partly filled rather
                // than throwing to the caller.
                LOGGER.Error("GetAllData()", ex);
            }
        }

        /// <summary>
        /// Sets the data into the clipboard.
        /// </summary>
        /// <remarks>This method should be called in an unstarted and STA thread.</remarks>
        private static void SetClipboard()
        {
            // Up to ten attempts are made, since the clipboard may be briefly locked by another
            // process and report a COMException.
            int tried = 10;
            bool done = false;
            while (false == done)
            {
                try
                {
                    if (outputData != null)
                    {
                        if (outputData is IDataObject)
                        {
                            // The second argument true keeps the data on the clipboard after this
                            // application exits.
                            System.Windows.Clipboard.SetDataObject(outputData, true);
                        }
                        else
                        {
                            System.Windows.Clipboard.SetData(formatParam, outputData);
                        }
                    }
                    else
                    {
                        // Null or non-object data falls back to plain text from outputString.
                        System.Windows.Clipboard.SetText(outputString);
                    }
                    done = true;
                }
                catch (COMException cex)
                {
                    tried--;
                    LOGGER.Error("COMException while setting the clipboard", cex);
                }
                if (tried <= 0)
                    break;
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Gets the text from PeldevioClipboard.
        /// </summary>
        /// <returns></returns>
        public static string GetText()
        {
            outputString = string.Empty;
            // Clipboard work runs on a separate STA thread because the clipboard API needs a
            // single-threaded apartment, whatever the caller's apartment.
            Thread staTaskThread = new Thread(GetData);
            // As a background thread it does not keep the process alive, though Join below still
            // blocks until it ends.
            staTaskThread.IsBackground = true;
            staTaskThread.SetApartmentState(ApartmentState.STA);
            staTaskThread.Name = "GetText";

            // Start the task.
            staTaskThread.Start();
            // Wait for it to finish
            staTaskThread.Join();
            return outputString;
        }

        /// <summary>
        /// Gets all the data in the clipboard.
        /// </summary>
        /// <returns>All the available data in the clipboard.</returns>
        public static IDataObject GetDataObject()
        {
            // A fresh DataObject is made per call so formats from an earlier read do not leak into
            // this result.
            outputDataObject = new DataObject();
            Thread staTaskThread = new Thread(GetAllData);
            staTaskThread.IsBackground = true;
            staTaskThread.SetApartmentState(ApartmentState.STA);
            staTaskThread.Name = "GetDataObject";

            // Start the task.
            staTaskThread.Start();
            // Wait for it to finish
            staTaskThread.Join();

            return outputDataObject;
        }

        /// <summary>
        /// Gets the object in the clipboard.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public static object GetData(string format)
        {
            outputData = null;
            formatParam = format;
            // This runs the same worker as GetText, which reads the data stored under the format
            // argument.
            Thread staTaskThread = new Thread(GetData);
            staTaskThread.IsBackground = true;
            staTaskThread.SetApartmentState(ApartmentState.STA);
            staTaskThread.Name = "GetData";

            // Start the task.
            staTaskThread.Start();
            // Wait for it to finish
            staTaskThread.Join();

            return outputData;
        }

        /// <summary>
        /// Sets the string into the clipboard.
        /// </summary>
        /// <param name="content"></param>
        public static void SetText(string content)
        {
            outputString = content;
            outputData = null;
            InnerSetClipboard();
        }

        /// <summary>
        /// Sets the object into the clipboard.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="serializableObject"></param>
        public static void SetData(string format, object serializableObject)
        {
            formatParam = format;
            outputData = serializableObject;
            InnerSetClipboard();
        }

        /// <summary>
        /// Sets the DataObject into the clipboard.
        /// </summary>
        /// <param name="dataObject"></param>
        public static void SetDataObject(IDataObject dataObject)
        {
            // Clearing formatParam is harmless because an IDataObject is set without a format
            // name.
            formatParam = string.Empty;
            outputData = dataObject;
            InnerSetClipboard();
        }

        /// <summary>
        /// A helper method.
        /// </summary>
        private static void InnerSetClipboard()
        {
            // Old data is read back and disposed before the new data is placed, freeing unmanaged
            // memory held by the previous copy.
            ClearData();
            // Setting is marshalled through PeldevioApplication.InvokeSynchronized instead of a worker
            // thread.
            PeldevioApplication.InvokeSynchronized(new Action(SetClipboard));
        }

        /// <summary>
        /// Clears the previous data in the clipboard.
        /// </summary>
        private static void ClearData()
        {
            IDataObject dataObject = GetDataObject();
            if (dataObject == null)
                return;
            // free the resources held by the previous data
            string[] formats = dataObject.GetFormats();
            foreach (string format in formats)
            {
                // Only data that implements IDisposable is released; other formats are left to the
                // garbage collector.
                IDisposable disposable = dataObject.GetData(format) as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose(); // free memory of the copied data in unmanaged resource
                }
            }
        }
        #endregion Public Methods
    }
}
