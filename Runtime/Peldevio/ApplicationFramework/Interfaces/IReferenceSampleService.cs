/*
 * Sample service contract with one plain method and one method published as an action.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IReferenceSampleService
    {
        void DoSomething();

        /// <summary>
        /// The attribute lists this action under OtherActionGroup, with its own display name and
        /// image.
        /// </summary>
        [Action(true, ReferenceType = ReferenceType.Service, HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported, KeyPanelIsSupported = KeyPanelSupport.Supported,
                Name = "ReferenceSampleAction", 
                ActionName = "ReferenceSample Action", 
                GroupName = "OtherActionGroup", 
                Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Sample_32x32.png")]
        void SampleAction();
    }
}
