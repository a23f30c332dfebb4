/*
 * Stands in for a tool known only by its name. It carries ToolName and an owning service
 * container, and its ITool lifecycle methods do nothing. Init only raises the Initialized event
 * with this instance as the argument, while IsInitialized still reports false. ToString formats
 * the engine text BadToolNotLoaded with the tool name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Schema;
using System.Xml.Serialization;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.Texts;

internal class ConfigurableTool : ITool
{
    private event EventHandler<ToolEventArgs> _initialized;

    public ConfigurableTool()
    {
    }

    /// <summary>
    /// ToolName is the only state set here; ServiceContainer stays null until ITool.Owner is
    /// assigned.
    /// </summary>
    public ConfigurableTool(string toolName)
    {
        ToolName = toolName;
    }

    public override string ToString()
    {
        return EngineTextsCF.BadToolNotLoaded.InvariantFormat(ToolName);
    }

    /// <summary>
    /// The name of the tool.
    /// </summary>
    public string ToolName { get; set; }

    /// <summary>
    /// The owner <see cref="IServiceContainerCF"/>.
    /// </summary>
    [XmlIgnore]
    public IServiceContainerCF ServiceContainer { get; set; }

    #region ITool Members

    event EventHandler<ToolEventArgs> ITool.Initialized
    {
        add { _initialized += value; }
        remove { _initialized -= value; }
    }

    string ITool.Name
    {
        get { return ToolName; }
    }

    IServiceContainerCF ITool.Owner
    {
        get { return ServiceContainer; }
        set { ServiceContainer = value; }
    }

    void ITool.RegisterServices()
    {
    }

    void ITool.Init()
    {
        _initialized.Fire(this, new ToolEventArgs(this));
    }

    void ITool.Run()
    {
    }

    void ITool.Stop()
    {
    }

    /// <summary>
    /// Returns false whether or not Init has run, unlike Tool, which keeps a flag.
    /// </summary>
    bool ITool.IsInitialized()
    {
        return false;
    }

    #endregion

    #region XmlSerializable Members

    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    public XmlSchema GetSchema()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    #endregion
}
