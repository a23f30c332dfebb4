/*
 * Starts an external executable from the directory of the assembly that contains
 * MacroRootComponent. It waits until the program is idle, sizes its main window to the parent
 * control's client area and makes it a child of that control through user32. The running process
 * is kept in shell for Resize and Dispose. A path set through SetDocumentPath is used only by the
 * next Embed. Any exception in Embed or Resize is shown in a message box instead of being thrown.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Globalization;

class ProcessEmbedder : IDisposable
{
    private Process shell;
    private readonly Control parentControl;
    private string filename;
    private readonly string dll_name;
    private const string MacroExe=" /l:";

    [DllImport("user32.dll", SetLastError = true)]
    private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
    [DllImport("user32.dll", SetLastError = true)]
    static extern IntPtr MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
    public ProcessEmbedder(Control parent,string dllname):this(parent, dllname, string.Empty)
    {
    }
    public ProcessEmbedder(Control parent, string dllname,string i6fFile)
    {
        dll_name = dllname;
        parentControl = parent;
        filename = i6fFile;
    }
    ~ProcessEmbedder()
    {
        Dispose();
    }
    private void ResizeMacro()
    {
        try
        {
            // Places the window at (1,1) with the client size, without repaint; before Embed,
            // shell is null and the error shows as a message box.
            MoveWindow(shell.MainWindowHandle, 1, 1, parentControl.ClientRectangle.Width, parentControl.ClientRectangle.Height, false);
        }
        catch (Exception x)
        {
            MessageBox.Show(x.Message);
        }

    }

    public void Embed()
    {
        try
        {
            // Example: "\"C:\Proj\Macro_Start.i6f\" /culture:en-US". These arguments are passed only
            // when a document path was given.
            string args = "\"" + filename + "\" /culture:"+CultureInfo.CurrentUICulture.Name;


            
            while (true)
            {
                // E.g. with the assembly in "C:\App", the executable is looked for as "C:\App\"
                // plus dll_name.
                string dllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetAssembly(typeof(MacroExtensions.Model.MacroRootComponent)).Location), dll_name);
                if (filename == string.Empty)
                {
                    shell = Process.Start(dllPath);

                }else
                {
                    shell = Process.Start(dllPath, args);
                }
                // Blocks until the process's message loop is idle, so its main window handle
                // exists before the move and reparenting.
                shell.WaitForInputIdle();
                ResizeMacro();
                break;
            }
            // Reparenting comes last, after the window has been sized.
            SetParent(shell.MainWindowHandle, parentControl.Handle);
        }
        catch (Exception x)
        {
            MessageBox.Show(x.Message);
        }
    }
    public void SetDocumentPath(string i6fFILE, string i6fFILE_Name)
    {
        // The running process keeps its old document; callers must dispose and re-embed to open
        // the new path.
        filename = i6fFILE;
        
    }
    public void Resize()
    {
       ResizeMacro();
    }
    public void Dispose()
    {
        // The null check and the reset below make a repeated Dispose do nothing.
        if (shell != null)
        {
            // Asks the main window to close; Close and Dispose then release the Process object
            // without ending the program.
            shell.CloseMainWindow();
            shell.Close();
            shell.Dispose();
            shell = null;
        }

    }

}
