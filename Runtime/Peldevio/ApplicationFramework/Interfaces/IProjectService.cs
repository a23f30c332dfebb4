/*
 * Declares the project service; its only member, Close, is published through the Action attribute
 * as the Close Application action.
 */
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IProjectService
    {
        /// <summary>
        /// The attribute allows this action on headless panels, panels with displays and key
        /// panels, and sets ICloseApplicationActionFeature as its feature type.
        /// </summary>
        [Action(Name = "CloseApplication", ActionName = "Close Application", FeatureType = typeof(ICloseApplicationActionFeature),
           HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported, KeyPanelIsSupported = KeyPanelSupport.Supported,
           Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/CloseApplication.png", ReferenceType = ReferenceType.Service)]
        void Close();
    }
}
