namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Memory figures are int bytes, so nothing above 2,147,483,647 bytes, about 2 GB, can be
    /// represented.
    /// </summary>
    public interface ISystemInformationService
    {
        //Amount of Cpuload percetage
        ushort CPULoad { get; }
        // Amount of physical memory available, in bytes. 
        int PhysicalMemoryAvailable { get; }
        // Amount of virtual memory available, in bytes. 
        int ApplicationMemoryAvailable { get; }
        // Amount of virtual memory that the calling process can use, in bytes. 
        int ApplicationMemoryTotal { get; }
        // Total physical memory on Device
        int PhysicalMemoryTotal { get; }
        int PhysicalMemoryLoad { get; }
        int StorageMemoryLoad { get; }
        // Indicate whether the target is low on storage memory
        bool StorageIsCriticallyLow { get; }

        /// <summary>
        /// Refreshes the memory figures read through the properties above.
        /// </summary>
        void UpdateMemoryAvailable();
    }
}
