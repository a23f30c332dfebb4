/*
 * Exports a cross-reference provider through MEF by specializing the generic designer project item
 * metadata provider with WebServerMetadataFinder and the web server designer name.
 */
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Peldevio.ApplicationFramework.Tools.WebServer.CrossReference;
using System.ComponentModel.Composition;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
    [Export(typeof(ICrossReferenceProvider))]
    internal class WebServerMetadataProvider : DesignerProjectItemMetadataProvider<WebServerMetadataFinder>
    {
        public WebServerMetadataProvider() : base(Constants.DesignerName_WebServer)
        {
        }
    }
}
