using System;
using System.Windows;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources
{
    public sealed class TemplateMergeStringResourceService : Tools.StringResourceService.StringResourceService        
    {        
        protected override String GetResourceString( string resourceName )
        {
            String resString = MergeUiTextsIde.ResourceManager.GetString( resourceName, MergeUiTextsIde.Culture );

            Assert.IsNotNull( resString, "Could not find string resource named: \"{0}\"!" );

            return resString;
        }
    }
}
