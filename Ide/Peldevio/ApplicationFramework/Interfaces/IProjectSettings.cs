using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Runtime;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Structure used to configure the project
    /// </summary>
    public interface IProjectSettings
    {
        /// <summary>
        /// Gets or sets the terminal.
        /// </summary>
        /// <value>The terminal.</value>
        ITerminal Terminal { get; set; }

        /// <summary>
        /// Gets or sets the drivers.
        /// </summary>
        /// <value>The drivers.</value>
        IList<IControllerProtocol> Drivers { get; set; }

        /// <summary>
        /// Gets or sets the name of the OPC server.
        /// </summary>
        /// <value>The name of the OPC server.</value>
        string OPCServerName { get; set; }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        string Node { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        string Location { get; set; }
        
        /// <summary>
        /// Get or sets the import file name.
        /// </summary>
        /// <value>The import file name.</value>
        string ImportFileName { get; set; }

        Guid TemplateProjectGuid { get; set; }

        IList<string> RecentTerminals { get; set; }

        ProjectWizardPanelGroup SelectedPanelTypeGroup { get; set; }

        DataSourceType DataSourceType { get; set; }

        string OpcUaUrl { get; set; }

        GraphicsQualityMode GraphicsQualityMode { get; set; }
    }
}
