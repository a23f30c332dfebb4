using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The project root item, holding display, terminal, transfer and reference settings.
    /// </summary>
    public interface IProject : IProjectItem
    {
        bool BuildError { get; }
        /// <summary>
        /// Sets the flag that BuildError then reports.
        /// </summary>
        void SetBuildError(bool state);
        /// <summary>
        /// Path to project folder. This is also the namespace of the project.
        /// </summary>
        string FolderPath { get; set; }

        /// <summary>
        /// Returns the designer types that the project knows about.
        /// </summary>
        IList<IDesignerInfo> GetDesignerTypeInfoList();

        string StartupScreen { get; set; }
        /// <summary>
        /// Raised as a changing event, before the startup screen is replaced.
        /// </summary>
        event EventHandler<Events.PropertyChangingEventArgs> StartupObjectChanged;

        TargetEnum CurrentTargetPlatform { get; set; }

        ScreenBorderStyle DesignerScreenBorderStyle { get; set; }

        // Display screensaver.
        bool AutomaticallyTurnOfBacklight { get; set; }

        /// <summary>
        /// Used together with AutomaticallyTurnOfBacklight.
        /// </summary>
        double BacklightTimeout { get; set; }

        bool KeepBacklightOnIfNotifierWindowIsVisible { get; set; }

        // Display title from project.
        string MainScreenTitle { get; set; }

        bool Topmost { get; set; }
        System.Drawing.Point StartupLocation { get; set; }
        ScreenBorderStyle BorderStyle { get; set; }
        System.Windows.Size ScreenSize { get; set; }

        IScreenRotation ScreenRotation { get; set; }

        bool MaximizeScreenOnStartup { get; set; }

        Font SystemFont { get; set; }

        bool IsOnScreenKeyboardEnabled { get; set; }

        IKeyboardLayoutInfo KeyboardLayout { get; set; }

        bool IsKeyPanel { get; }

        bool IsUsingMemoryCard { get; }

        double MemoryCardSize { get; set; }

        //Input delay in miliseconds
        int InputDelay { get; set; }

        /// <summary>
        /// The mode set for each COM port.
        /// </summary>
        IDictionary<ComPort, PortMode> ComPortModes { get; set; }

        bool KeyBeep { get; set; }

        string TimeZoneDisplayName { get; set; }

        int RegionLCID { get; set; }

        bool AdjustForDaylightSaving { get; set; }

        IFtpServerSettings FtpServerSettings { get; set; }

        ITerminal Terminal { get; set; }

        /// <summary>
        /// Read-only; this value follows from Terminal.
        /// </summary>
        TerminalGroup TerminalGroup { get; }

        event EventHandler<ReferencedAssemblyEventArg> ReferencedAssemblyAdded;
        event EventHandler<ReferencedAssemblyEventArg> ReferencedAssemblyRemoved;

        /// <summary>
        /// Adding or removing an assembly raises ReferencedAssemblyAdded or
        /// ReferencedAssemblyRemoved with its info.
        /// </summary>
        void AddReferencedAssembly(string filePath);
        void RemoveReferencedAssembly(IReferencedAssemblyInfo referencedAddemblyInfo);

        BindingList<IReferencedAssemblyInfo> ReferencedAssemblies { get; }

        // When a Designer has no longer references to an assembly, call this method to remove that assemly from the project.
        void RemoveUnusedProjectReferences();
        // Removes all files in the Build folder
        bool CleanBuildFiles();

        /// <summary>
        /// Tells whether a build is needed before the project can be used.
        /// </summary>
        bool RequiresBuild { get; }
        
        /// <summary>
        /// Project identity, which is read-only.
        /// </summary>
        Guid Guid { get; }

        IVncServerSettings VncServerSettings { get; set; }

        string AlarmButtonShowScreenTarget { get; set; }

        string BeShellMenuPassword { get; set; }

        /// <summary>
        /// Holds all settings that should be checks befor download
        /// </summary>
        BindingList<IPriorityRow> PreTransferCommands { get; set; }

        /// <summary>
        /// Holds all commands that should be executed after download
        /// </summary>
        BindingList<IPriorityRow> PostTransferCommands { get; set; }

        /// <summary>
        /// Defines what to do with files on the target, ie if they should be overwritten or skipped.
        /// </summary>
        OverwriteFilesEnum OverwriteFilesOnTarget { get; set; }
    }
}
