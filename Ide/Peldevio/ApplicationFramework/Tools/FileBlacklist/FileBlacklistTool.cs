namespace Peldevio.ApplicationFramework.Tools.FileBlacklist
{
    using Common.Tools;
    using Core.Api.DI;
    using Interfaces;

    /// <summary>
    /// Responsible for registering the file blacklist service.
    /// </summary>
    [PeldevioTool]
    public class FileBlacklistTool : ToolBaseIde
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileBlacklistTool"/> class.
        /// </summary>
        public FileBlacklistTool()
        {
            this.Name = "File Blacklist Tool";
        }

        /// <summary>
        /// Register the services for the Tool
        /// </summary>
        protected override void RegisterServices()
        {
            // Registered before the base call so the service exists when the base registration
            // runs.
            this.RegisterService<IFileBlacklistService>(new FileBlacklistService());
            base.RegisterServices();
        }
    }
}
