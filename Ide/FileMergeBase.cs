/*
 * Finds the XML file named by XmlFileName in both the extension and the template project folders,
 * and stores each one that exists in the settings object. A subclass hook then runs, and then the
 * base class merge commands. Files are looked up before the hook, so the hook sees whichever files
 * were found.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System.Collections.Generic;
using System.IO;

abstract class FileMergeBase : MergerBase
{
    /// <summary>
    /// Receives the located files; a file that does not exist leaves its property unchanged,
    /// because nothing here resets it to null.
    /// </summary>
    private readonly IXmlBasicSettings _settings;
    protected abstract string XmlFileName {get;}
    protected FileMergeBase(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IEnumerable<IMergeCommand> dependentCommands,
        IXmlBasicSettings settings)
        : base(directoryService, fileInfoFactory, dependentCommands)
    {
        _settings = settings;
    }

    /// <summary>
    /// Runs after the files are stored and before the base commands run; by default it does
    /// nothing.
    /// </summary>
    protected virtual void InitializeIXmlBasicSettings(){}        

    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeInfo)
    {
        string extensionFileString = Path.Combine(mergeInfo.ExtensionInfo.ProjectFolderPath, XmlFileName);
        string templateFileString = Path.Combine(mergeInfo.TemplateInfo.ProjectFolderPath, XmlFileName);
        if ( FileInfoFactory.Exists(extensionFileString))
        {
            // The as cast gives null if the factory does not return an XmlFileInfo.
            _settings.ExtensionXml = FileInfoFactory.CreateFileInfo(extensionFileString) as XmlFileInfo;
        }
        if ( FileInfoFactory.Exists(templateFileString))
        {
            _settings.TemplateXml = FileInfoFactory.CreateFileInfo(templateFileString) as XmlFileInfo;
        }
        InitializeIXmlBasicSettings();
        return base.ExecuteMergeCommands(mergeInfo);            
    }
}
