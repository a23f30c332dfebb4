using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Peldevio.ApplicationFramework.Measurement;

namespace Peldevio.ApplicationFramework.Common.Utilities {
    /// <summary>
    /// Class to hold instances of processes running within the system of the device.
    /// </summary>
    public class ProcessInfo {
        /// <summary>
        /// Retrieve the win32 window text of a processes's main window.
        /// </summary>
        /// <param name="hWnd">Handle to the main window of the process.</param>
        /// <param name="lpString">Output string for the window text.</param>
        /// <param name="nMaxCount">Maximum number of characters to retrieve.</param>
        /// <returns></returns>
        [DllImport("coredll.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        #region private fields
        /// <summary>
        /// Process's ID
        /// </summary>
        private uint processID;

        /// <summary>
        /// Process's usage count
        /// </summary>
        private uint usage;

        /// <summary>
        /// Process's Exe used to launch the process
        /// </summary>
        private string processExe;

        /// <summary>
        /// Default heap's ID of process
        /// </summary>
        private uint defaultHeapID;

        /// <summary>
        /// Process's module ID
        /// </summary>
        private uint moduleID;

        /// <summary>
        /// Count of threads running within process
        /// </summary>
        private uint threadCount;

        /// <summary>
        /// Process ID of the process that spawned this process
        /// </summary>
        private uint parentProcessID;

        /// <summary>
        /// Base priority of the process
        /// </summary>
        private int priClassBase;

        /// <summary>
        /// Flags used to set security of the process
        /// </summary>
        private uint flags;

        /// <summary>
        /// Process's memory base
        /// </summary>
        private uint memoryBase;

        /// <summary>
        /// Key used to give access to kernal resources
        /// </summary>
        private uint accessKey;

        /// <summary>
        /// Text of the main window of this process.
        /// </summary>
        private string windowText;

        /// <summary>
        /// Threads that are running for this process
        /// </summary>
        private List<ThreadInfo> threads;

        /// <summary>
        /// Modules that this process runs
        /// </summary>
        private List<ModuleInfo> modules;

        /// <summary>
        /// Heaps that belong to this process
        /// </summary>
        private List<HeapInfo> heaps;

        /// <summary>
        /// Different kinds of memory and the amount each is using
        /// </summary>
        private Dictionary<uint, uint> memoryUsage;
        #endregion

        #region public properties
        /// <summary>
        /// Gets the ID of the process
        /// </summary>
        public uint ProcessID {
            get { return this.processID; }
            private set { this.processID = value; }
        }

        /// <summary>
        /// Gets the usage of the process
        /// </summary>
        public uint Usage {
            get { return this.usage; }
            private set { this.usage = value; }
        }

        /// <summary>
        /// Gets the exe which was used to launch this process
        /// </summary>
        public string ProcessExe {
            get { return this.processExe; }
            private set { this.processExe = value; }
        }

        /// <summary>
        /// Gets the default heap id of the process
        /// </summary>
        public uint DefaultHeapID {
            get { return this.defaultHeapID; }
            private set { this.defaultHeapID = value; }
        }

        /// <summary>
        /// Gets the id of the module the process is using
        /// </summary>
        public uint ModuleID {
            get { return this.moduleID; }
            private set { this.moduleID = value; }
        }

        /// <summary>
        /// Gets the number of threads used by this process
        /// </summary>
        public uint ThreadCount {
            get { return this.threadCount; }
            private set { this.threadCount = value; }
        }

        /// <summary>
        /// Gets the id of the process which spawned this process
        /// </summary>
        public uint ParentProcessID {
            get { return this.parentProcessID; }
            private set { this.parentProcessID = value; }
        }

        /// <summary>
        /// Gets the priority class of the process
        /// </summary>
        public int PriClassBase {
            get { return this.priClassBase; }
            private set { this.priClassBase = value; }
        }

        /// <summary>
        /// Gets the flags set for the process
        /// </summary>
        public uint Flags {
            get { return this.flags; }
            private set { this.flags = value; }
        }

        /// <summary>
        /// Gets the base memory pointed to by this process
        /// </summary>
        public uint MemoryBase {
            get { return this.memoryBase; }
            private set { this.memoryBase = value; }
        }

        /// <summary>
        /// Gets the key for the process to gain access to kernal resources
        /// </summary>
        public uint AccessKey {
            get { return this.accessKey; }
            private set { this.accessKey = value; }
        }

        /// <summary>
        /// Gets the window text of the process.
        /// </summary>
        public string WindowText {
            get { return this.windowText; }
            private set { this.windowText = value; }
        }

        /// <summary>
        /// Gets the threads that are running for this process
        /// </summary>
        public List<ThreadInfo> Threads {
            get {
                if ((this.threads == null || this.threads.Count == 0)) {
                    this.threads = GetThreads();
                }

                return this.threads;
            }

            private set { this.threads = value; }
        }

        /// <summary>
        /// Gets the modules the process is using
        /// </summary>
        public List<ModuleInfo> Modules {
            get {
                if ((this.modules == null || this.modules.Count == 0)) {
                    this.modules = GetModules();
                }

                return this.modules;
            }

            private set { this.modules = value; }
        }

        /// <summary>
        /// Gets the memory that has been allocated for this process's use
        /// </summary>
        public List<HeapInfo> Heaps {
            get {
                if ((this.heaps == null || this.heaps.Count == 0)) {
                    this.heaps = GetHeaps(false);
                }

                return this.heaps;
            }

            private set { this.heaps = value; }
        }

        /// <summary>
        /// Gets how the process is using the heap memory allocated to it
        /// </summary>
        public Dictionary<uint, uint> MemoryUsage {
            get {
                if ((this.memoryUsage == null || this.memoryUsage.Count == 0)) {
                    this.heaps = GetHeaps(false);
                }

                return this.memoryUsage;
            }

            set { this.memoryUsage = value; }
        }

        /// <summary>
        /// Gets the total memory which has been allocated to this process, both in use and free.
        /// </summary>
        public uint TotalMemoryAllocated {
            get {
                return GetMemoryUsage(Toolhelp32.LF32_FREE) + TotalMemoryUsed;
            }
        }

        /// <summary>
        /// Gets the formatted total memory allocated by this process
        /// </summary>
        public string TotalMemoryAllocatedFormatted {
            get {
                return FormatMemoryFromBytes(TotalMemoryAllocated);
            }
        }

        /// <summary>
        /// Gets the total memory which is display as used by this process
        /// </summary>
        public uint TotalMemoryUsed {
            get {
                uint fixedBlockMemory = GetMemoryUsage(Toolhelp32.LF32_FIXED);
                uint bigBlockMemory = GetMemoryUsage(Toolhelp32.LF32_BIGBLOCK);
                return fixedBlockMemory + bigBlockMemory;
            }
        }

        /// <summary>
        /// Gets the formatted total memory used display by the process.
        /// </summary>
        public string TotalMemoryUsedFormatted {
            get {
                return FormatMemoryFromBytes(TotalMemoryUsed);
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Constructor to create a representation of a running process
        /// </summary>
        /// <param name="processEntry">Process entry defining information about a running process</param>
        public ProcessInfo(Toolhelp32.ProcessEntry32 processEntry) {
            // Set properties from entry
            this.ProcessID = processEntry.th32ProcessID;
            this.AccessKey = processEntry.th32AccessKey;
            this.ProcessExe = processEntry.szExeFile.Trim('\0');
            this.PriClassBase = processEntry.pcPriClassBase;
            this.ThreadCount = processEntry.cntThreads;
            this.MemoryBase = processEntry.th32MemoryBase;
            this.ModuleID = processEntry.th32ModuleID;
            this.DefaultHeapID = processEntry.th32DefaultHeapID;
            this.Flags = processEntry.dwFlags;
            this.MemoryUsage = new Dictionary<uint, uint>();
            this.Usage = processEntry.cntUsage;
            this.ParentProcessID = processEntry.th32ParentProcessID;
        }

        #endregion

        #region static functions
        /// <summary>
        /// Gets all of the processes running within the system
        /// </summary>
        /// <returns>List of ProcessInfo class instances representing processes running within the system</returns>
        public static List<ProcessInfo> GetProcesses() {
            return LaunchProcesses(0, string.Empty);
        }

        /// <summary>
        /// Gets the process which has the same process id as passed in
        /// </summary>
        /// <param name="processID">Process id to search for</param>
        /// <returns>ProcessInfo class instance representation for the process with that id</returns>
        public static ProcessInfo GetProcessByID(uint processID) {
            List<ProcessInfo> processes = LaunchProcesses(processID, string.Empty);
            if ((processes.Count > 0)) {
                return processes[0];
            }

            return null;
        }

        /// <summary>
        /// Gets the processes which are currently running within the system
        /// </summary>
        /// <param name="processID">Process id used for the snapshot</param>
        /// <param name="name">Name of the process to look for, or empty for all processes</param>
        /// <returns>List of ProcessInfo class instances representing processes running within the system</returns>
        static List<ProcessInfo> LaunchProcesses(uint processID, string name) {
            IntPtr hSnapshot;
            List<ProcessInfo> processes = new List<ProcessInfo>();
            Toolhelp32.ProcessEntry32 temp = new Toolhelp32.ProcessEntry32();
            hSnapshot = Toolhelp32.CreateToolhelp32Snapshot(Toolhelp32.TH32CS_SNAPPROCESS, processID);

            if ((hSnapshot != Toolhelp32.INVALID_HANDLE_VALUE)) {
                try {
                    byte[] pBuf = new Toolhelp32.ProcessEntry32().ToByteArray();
                    if (Toolhelp32.Process32First(hSnapshot, pBuf) != Toolhelp32.TRUE) {
                        return processes;
                    }

                    do {
                        temp = new Toolhelp32.ProcessEntry32(pBuf);
                        if ((string.IsNullOrEmpty(name) || temp.szExeFile.ToLower().StartsWith(name.ToLower()))) {
                            // Add the found item 
                            processes.Add(new ProcessInfo(temp));
                            if (!string.IsNullOrEmpty(name)) {
                                return processes;
                            }
                        }
                    } while (Toolhelp32.Process32Next(hSnapshot, pBuf) == Toolhelp32.TRUE);
                } catch (Exception) {
                    return processes;
                }
                finally {
                    Toolhelp32.CloseToolhelp32Snapshot(hSnapshot);
                }
            }

            return processes;
        }

        /// <summary>
        /// Gets the process with the specified name, or null if there is no such process.
        /// </summary>
        /// <param name="name">Name of the process executable to look for.</param>
        /// <returns>The process, or null.</returns>
        public static ProcessInfo GetProcessByName(string name) {
            IntPtr hSnapshot;
            Toolhelp32.ProcessEntry32 temp = new Toolhelp32.ProcessEntry32();
            ProcessInfo foundProc = null;
            hSnapshot = Toolhelp32.CreateToolhelp32Snapshot(Toolhelp32.TH32CS_SNAPPROCESS, 0);

            if ((hSnapshot != Toolhelp32.INVALID_HANDLE_VALUE)) {
                try {
                    byte[] pBuf = new Toolhelp32.ProcessEntry32().ToByteArray();
                    if ((Toolhelp32.Process32First(hSnapshot, pBuf) == Toolhelp32.TRUE)) {
                        do {
                            temp = new Toolhelp32.ProcessEntry32(pBuf);
                            if ((temp.szExeFile.ToLower().StartsWith(name.ToLower()) == false)) {
                                continue;
                            }

                            foundProc = new ProcessInfo(temp);
                            break;
                        } while ((Toolhelp32.Process32Next(hSnapshot, pBuf) == Toolhelp32.TRUE));
                    }
                } catch (Exception) {
                }
                finally {
                    Toolhelp32.CloseToolhelp32Snapshot(hSnapshot);
                }
            }

            return foundProc;
        }

        /// <summary>
        /// Gets the title of a process's main window
        /// </summary>
        /// <param name="processId">Process id whose main window should be checked</param>
        /// <returns>Title of the main window of the process</returns>
        private string GetProcessText(uint processId) {
            try {
                Process processByID = Process.GetProcessById((int)processId);
                StringBuilder sbText = null;
                if ((processByID.MainWindowHandle != IntPtr.Zero)) {
                    sbText = new StringBuilder(255);
                    GetWindowText(processByID.MainWindowHandle, sbText, 255);
                    return sbText.ToString();
                }
            } catch (Exception) {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the memory usage for a process
        /// </summary>
        /// <param name="ProcId">Process ID of the process</param>
        /// <returns>Dictionary containing different memory usage amounts</returns>
        Dictionary<uint, uint> GetProcessHeapUsage(uint ProcId) {
            uint heapFlags = 0;
            Dictionary<uint, uint> pUsage = new Dictionary<uint, uint>();
            IntPtr snapshotHandle = Toolhelp32.CreateToolhelp32Snapshot(Toolhelp32.TH32CS_SNAPHEAPLIST, ProcId);
            if ((snapshotHandle != Toolhelp32.INVALID_HANDLE_VALUE)) {
                // Get the list of heaps for the process
                Toolhelp32.HEAPLIST32 heapList = default(Toolhelp32.HEAPLIST32);
                heapList.dwSize = (uint)Marshal.SizeOf(heapList);
                if ((Toolhelp32.Heap32ListFirst(snapshotHandle, ref heapList) == true)) {
                    // For each heap used by the process.
                    do {
                        Toolhelp32.HEAPENTRY32 heapEntry = default(Toolhelp32.HEAPENTRY32);
                        heapEntry.dwSize = (uint)Marshal.SizeOf(heapEntry);
                        if ((Toolhelp32.Heap32First(snapshotHandle, ref heapEntry, heapList.th32ProcessID, heapList.th32HeapID) == true)) {
                            do {
                                if ((pUsage.ContainsKey(heapEntry.dwFlags) == false)) {
                                    pUsage[heapEntry.dwFlags] = 0;
                                }

                                heapFlags = heapEntry.dwFlags;
                                pUsage[heapFlags] = (pUsage[heapFlags] + heapEntry.dwBlockSize);
                            } while ((Toolhelp32.Heap32Next(snapshotHandle, ref heapEntry) == true));
                        }
                    } while ((Toolhelp32.Heap32ListNext(snapshotHandle, ref heapList) == true));
                }

                Toolhelp32.CloseToolhelp32Snapshot(snapshotHandle);
            }

            return pUsage;
        }

        /// <summary>
        /// Gets this process's threads which are currently running.
        /// </summary>
        /// <returns>List of the processed ThreadInfo class instances.</returns>
        List<ThreadInfo> GetThreads() {
            List<ThreadInfo> threads = new List<ThreadInfo>();
            IntPtr snapshotHandle = Toolhelp32.CreateToolhelp32Snapshot(Toolhelp32.TH32CS_SNAPTHREAD, ProcessID);

            if ((snapshotHandle != Toolhelp32.INVALID_HANDLE_VALUE)) {
                try {
                    Toolhelp32.THREADENTRY32 temp = default(Toolhelp32.THREADENTRY32);
                    int tempSize = System.Runtime.InteropServices.Marshal.SizeOf(temp);
                    temp.dwSize = (uint)tempSize;
                    if (Toolhelp32.Thread32First(snapshotHandle, ref temp)) {
                        do {
                            // Add the found item 
                            threads.Add(new ThreadInfo(temp));
                        } while (Toolhelp32.Thread32Next(snapshotHandle, ref temp));
                    }
                } catch (Exception) {
                    StopWatchCF.Send(cf.bwt("JӣמઢꮩMessage JӣמઢꮩGetThreads thrÓw", 61264) + Marshal.GetLastWin32Error().ToString());
                }
                finally {
                    // Close the handle
                    Toolhelp32.CloseToolhelp32Snapshot(snapshotHandle);
                }
            }

            return threads;
        }

        /// <summary>
        /// Gets the modules which are currently loaded for the process
        /// </summary>
        /// <returns>List of the modules which are loaded for the process represented as 
        /// ModuleInfo class instances.</returns>
        List<ModuleInfo> GetModules() {
            List<ModuleInfo> modules = new List<ModuleInfo>();
            IntPtr snapshotHandle = Toolhelp32.CreateToolhelp32Snapshot(Toolhelp32.TH32CS_SNAPMODULE, ProcessID);

            if ((snapshotHandle != Toolhelp32.INVALID_HANDLE_VALUE)) {
                try {
                    Toolhelp32.ModuleEntry32 module = new Toolhelp32.ModuleEntry32();
                    byte[] pBuf = module.ToByteArray();
                    // Get the first module.
                    if ((Toolhelp32.Module32First(snapshotHandle, pBuf) == Toolhelp32.TRUE)) {
                        module = new Toolhelp32.ModuleEntry32(pBuf);
                        // Add the found item 
                        modules.Add(new ModuleInfo(module));
                        // Continue to get the rest.
                        while ((Toolhelp32.Module32Next(snapshotHandle, pBuf) == Toolhelp32.TRUE)) {
                            module = new Toolhelp32.ModuleEntry32(pBuf);
                            // Add the found item 
                            modules.Add(new ModuleInfo(module));
                        }
                    }
                } catch (Exception) {
                }
                finally {
                    Toolhelp32.CloseToolhelp32Snapshot(snapshotHandle);
                }
            }

            return modules;
        }

        /// <summary>
        /// Gets this process's heaps which are currently running.
        /// </summary>
        /// <param name="debug">If true, block sizes are reported for debugging.</param>
        /// <returns>List of the processes's HeapInfo class instances.</returns>
        List<HeapInfo> GetHeaps(bool debug) {
            IntPtr handle = IntPtr.Zero;
            List<HeapInfo> heaps = new List<HeapInfo>();
            Dictionary<uint, int> debugMem = null;

            this.memoryUsage = new Dictionary<uint, uint>();
            debugMem = new Dictionary<uint, int>();
            handle = Toolhelp32.CreateToolhelp32Snapshot(Toolhelp32.TH32CS_SNAPHEAPLIST, ProcessID);

            if ((handle != Toolhelp32.INVALID_HANDLE_VALUE)) {
                try {
                    // Get the heaps for the process
                    Toolhelp32.HEAPLIST32 heapList = default(Toolhelp32.HEAPLIST32);
                    heapList.dwSize = (uint)Marshal.SizeOf(heapList);
                    if ((Toolhelp32.Heap32ListFirst(handle, ref heapList) == true)) {
                        do {
                            if (debug == true) {
                                ProcessExplorer.Send(string.Format(cf.bwt("JӣמઢꮩMessage Jӣמઢꮩ ProcId={0}, heap#={1}Ӝӝ ГbНberךÓrnal", 58024), heapList.th32ProcessID, heapList.th32HeapID));
                                // Clear the tracker
                                debugMem = new Dictionary<uint, int>();
                            }

                            // For each heap used by the process.
                            Toolhelp32.HEAPENTRY32 heapEntry = default(Toolhelp32.HEAPENTRY32);
                            heapEntry.dwSize = (uint)Marshal.SizeOf(heapEntry);

                            if ((Toolhelp32.Heap32First(handle, ref heapEntry, heapList.th32ProcessID, heapList.th32HeapID) == true)) {
                                do {
                                    if (debug == true) {
                                        if ((heapEntry.dwFlags == 2)) {
                                            if ((debugMem.ContainsKey(heapEntry.dwBlockSize) == false)) {
                                                debugMem[heapEntry.dwBlockSize] = 0;
                                            }

                                            debugMem[heapEntry.dwBlockSize] = (debugMem[heapEntry.dwBlockSize] + 1);
                                        }
                                    }

                                    if ((this.memoryUsage.ContainsKey(heapEntry.dwFlags) == false)) {
                                        this.memoryUsage[heapEntry.dwFlags] = 0;
                                    }

                                    uint key = heapEntry.dwFlags;
                                    this.memoryUsage[key] = (this.memoryUsage[key] + heapEntry.dwBlockSize);
                                    heaps.Add(new HeapInfo(heapEntry));
                                } while ((Toolhelp32.Heap32Next(handle, ref heapEntry) == true));

                                debugMem = ReorderDebugMemory(debugMem);
                                foreach (KeyValuePair<uint, int> memoryBlock in debugMem) {
                                    ProcessExplorer.Send(string.Format(cf.bwt("&p", 63455), memoryBlock.Value, memoryBlock.Key));
                                }
                            }
                        } while ((Toolhelp32.Heap32ListNext(handle, ref heapList) == true));
                    }
                } catch (Exception) {
                }
                finally {
                    Toolhelp32.CloseToolhelp32Snapshot(handle);
                }
            }

            return heaps;
        }

        /// <summary>
        /// Sorts the memory debugging lists.
        /// </summary>
        /// <param name="debugMem">Dictionary&lt;uin,int&gt;.  Memory usage collection.</param>
        /// <returns>Sorted dictionary.</returns>
        Dictionary<uint, int> ReorderDebugMemory(Dictionary<uint, int> debugMem) {
            int i = 0, j;
            List<uint> Order = new List<uint>();
            Dictionary<uint, int> OrderedDebugMem = new Dictionary<uint, int>();

            foreach (KeyValuePair<uint, int> MemEntry in debugMem) {
                j = Order.Count;

                // find our spot
                for (i = 0; i < Order.Count; i++) {
                    if ((MemEntry.Key < Order[i])) {
                        j = i;
                        break;
                    }
                }

                //Insert
                Order.Insert(j, MemEntry.Key);
            }

            foreach (uint MemSize in Order) {
                OrderedDebugMem.Add(MemSize, debugMem[MemSize]);
            }

            return OrderedDebugMem;
        }

        /// <summary>
        /// Gets the formatted amount of memory.
        /// </summary>
        /// <param name="memory">Memory to be formatted.</param>
        /// <returns>Formatted memory.</returns>
        string FormatMemoryFromBytes(uint memory) {
            string pTypeIndicator = cf.bwt("=ӜӝӢ=", 57344);
            if (memory >= 1024) {
                memory /= 1024;
                pTypeIndicator = cf.bwt("=ӜӝӢ=", 61686);
            }

            return string.Format(cf.bwt("\\w2fӜӝӢӜӞq=2fӜӝӢӜӞ2fӜӝӢӜӞ\\f\'sӜӝӢq2fӜӝӢӜӞ", 57938), memory, pTypeIndicator);
        }

        /// <summary>
        /// Gets the memory usage of a specified type.
        /// </summary>
        /// <param name="key">Type of memory usage.</param>
        /// <returns>Amount of memory of specified type.</returns>
        uint GetMemoryUsage(uint key) {
            if ((MemoryUsage.ContainsKey(key) == true)) {
                return MemoryUsage[key];
            }

            return 0;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Refresh the information contained within instances of this class
        /// </summary>
        public void Refresh() {
            ProcessInfo info = GetProcessByID(ProcessID);
            ProcessID = info.ProcessID;
            ProcessExe = info.ProcessExe;
            ThreadCount = ThreadCount;
            Threads = null;
            ModuleID = ModuleID;
            Modules = null;
            DefaultHeapID = DefaultHeapID;
            Heaps = null;
            Usage = Usage;
            Flags = Flags;
            PriClassBase = PriClassBase;
            MemoryBase = MemoryBase;
            ParentProcessID = ParentProcessID;
            MemoryUsage = new Dictionary<uint, uint>();
            AccessKey = AccessKey;
        }

        /// <summary>
        /// Forces a refresh of the heap memory for the process.
        /// </summary>
        /// <param name="debug">Not used; the heaps are always refreshed with debug reporting.</param>
        public void RefreshHeaps(bool debug) {
            this.heaps = GetHeaps(true);
        }

        /// <summary>
        /// Forces a refresh of the threads for the process.
        /// </summary>
        public void RefreshTreads() {
            this.threads = GetThreads();
        }
        #endregion
    }
}
