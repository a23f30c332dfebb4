using System;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Provides information about the memory size as well as the number of items of different types in
    /// the project.
    /// </summary>
    public interface IProjectSizeServiceIde
    {
        /// <summary>
        /// Triggered when the memory size or number of items has changed. Clients are encouraged to use this to get
        /// updates immediately when they happen, rather than having to pool this service for updates.
        /// </summary>
        event EventHandler SizeChanged;

        /// <summary>
        /// Project terminal memory size.
        /// </summary>
        double TerminalMemorySize { get; }

        /// <summary>
        /// The total project memory size, which includes TerminalMemorySize
        /// as well as DatabaseMemorySize.
        /// </summary>
        double ProjectSizeMemorySize { get; }

        /// <summary>
        /// Project package memory size.
        /// </summary>
        double PackageSizeMemorySize { get; }

        /// <summary>
        /// Project alarm server database memory size.
        /// </summary>
        double AlarmServerDatabaseMemorySize { get; }

        /// <summary>
        /// Project data logger database memory size.
        /// </summary>
        double DataLoggerDatabaseMemorySize { get; }

        /// <summary>
        /// Project recipe database memory size.
        /// </summary>
        double RecipeDatabaseMemorySize { get; }

        /// <summary>
        /// Project audit trail memory size.
        /// </summary>
        double AuditTrailMemorySize { get; }

        /// <summary>
        /// Project non-volatile memory size.
        /// </summary>
        double NonVolatileMemorySize { get; }

        /// <summary>
        /// Project memory size for databases (dst). Excludes memory for terminals.
        /// </summary>
        double DatabaseMemorySize { get; }

        /// <summary>
        /// Project memory size of databases in dst additions.
        /// </summary>
        double DatabaseAdditionalMemorySize { get; }
    }
}
