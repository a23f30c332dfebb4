using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// This is a wrapper for calling the SHFileOperation to call Shell API. 
    /// Call this class if you need to send files or folders to the Recycle Bin.
    /// </summary>
    public class FileOperationApiWrapper
    {
        /// <summary>
        /// This is an enumeration class for file operation flags.
        /// </summary>
        [Flags]
        public enum FileOperationFlags : ushort
        {
            /// <summary>
            /// Even if a status dialog window is displayed, only display error dialog boxes.
            /// </summary>
            FOF_SILENT = 0x0004,

            /// <summary>
            /// Does not confirm delete while the operation is in progress.
            /// This flag is only valid when deleting items.
            /// </summary>
            FOF_NOCONFIRMATION = 0x0010,

            /// <summary>
            /// Send the item to the Recycle Bin instead of permanently removing it
            /// if it's pFrom member specifies a file or a folder.
            /// </summary>
            FOF_ALLOWUNDO = 0x0040,

            /// <summary>
            /// Display a simple progress dialog box.
            /// </summary>
            FOF_SIMPLEPROGRESS = 0x0100,

            /// <summary>
            /// Do not display a dialog box to the user.
            /// Displays only the dialog box specified in fFlags, if any.
            /// </summary>
            FOF_NOERRORUI = 0x0400,

            /// <summary>
            /// Displays a small dialog box when it is defined to delete a folder that 
            /// can be recycled. If it it not an empty folder it displays a dialog
            /// box containing a message asking the user if he wants to perform the 
            /// deletion.
            /// </summary>
            FOF_WANTNUKEWARNING = 0x4000,
        }

        /// <summary>
        /// This is an enumeration class for file operation type.
        /// </summary>
        public enum FileOperationType : uint
        {
            /// <summary>
            /// This represents a move operation.
            /// </summary>
            FO_MOVE = 0x0001,

            /// <summary>
            /// This represents a copy operation.
            /// </summary>
            FO_COPY = 0x0002,

            /// <summary>
            /// This represents a delete operation.
            /// </summary>
            FO_DELETE = 0x0003,

            /// <summary>
            /// This represents a rename operation.
            /// </summary>
            FO_RENAME = 0x0004,
        }

        /// <summary>
        /// This struct contains data for shell operation.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.U4)]
            public FileOperationType wFunc;
            /// <summary>
            /// pFrom is a list of paths in which each path ends in a null and the whole list ends
            /// in a second null.
            /// </summary>
            public string pFrom;
            public string pTo;
            public FileOperationFlags fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        /// <summary>
        /// This is the constructor of FileOperationApiWrapper.
        /// </summary>
        public FileOperationApiWrapper()
        {
        }
        /// <summary>
        /// Send a file operation.
        /// </summary>
        /// <param name="path">it represents the path that need to be operated.</param>
        /// <param name="flags">it represents the flag of operation.</param>
        /// <param name="throwException">set it to true if need to throw exception.</param>
        /// <returns>it indicates if the operation is done successfully.</returns>
        public virtual bool Send(String path, FileOperationApiWrapper.FileOperationFlags flags, bool throwException = false)
        {
            try
            {
                SHFILEOPSTRUCT sh = new SHFILEOPSTRUCT();
                sh.wFunc = FileOperationType.FO_DELETE;
                // One null ends the path and the other ends the list; without both, the shell
                // reads past the end of the string.
                sh.pFrom = path + '\0' + '\0';
                sh.fFlags = FileOperationFlags.FOF_ALLOWUNDO | flags;
                bool ret = SHFileOperation(ref sh) == 0;
                if (throwException && !ret)
                {
                    // The Win32Exception carries code 0 and a localized message, not the shell's
                    // return code.
                    throw new Win32Exception(0, string.Format(TextsIde.RecycleBin_Failure, path));
                }
                return ret;
            }
            catch (Exception ex)
            {
                if (throwException)
                {
                    // Rethrowing with "throw ex" resets the stack trace to this point. The failure
                    // thrown above also lands in this catch and is thrown again.
                    throw ex;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Send a file operation.
        /// </summary>
        /// <param name="path">it represents the path that need to be operated.</param>
        /// <returns>indicates if the operation is done successfully.</returns>
        public virtual bool Send(String path)
        {
            // Uses the default flags, so the user is asked to confirm, and failures come back as
            // false.
            return Send(path, FileOperationFlags.FOF_WANTNUKEWARNING, false);
        }

        /// <summary>
        /// Sends the file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="throwException">if set to <c>true</c> exceptions will be thrown.</param>
        /// <returns>true for success, false otherwise</returns>
        public virtual bool SendSilently(String path, bool throwException = false)
        {
            // Adds FOF_NOCONFIRMATION, so the delete runs with no confirmation prompt.
            return Send(path, FileOperationFlags.FOF_WANTNUKEWARNING | FileOperationFlags.FOF_NOCONFIRMATION, throwException);
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);
    }
}
