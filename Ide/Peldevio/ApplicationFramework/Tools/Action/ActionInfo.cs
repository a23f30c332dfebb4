using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Interfaces;
using ApTarget = Core.Api.Platform.TargetPlatform;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>
    /// What the action service knows of one registered action: the texts and settings of the
    /// method's ActionAttribute. ActionName is the attribute's Name (the name actions are stored
    /// and looked up under), Name the shown text.
    /// </summary>
    public class ActionInfo : IActionInfo, ICloneable, IComparable<IActionInfo>, IComparable
    {
        private readonly Type featureType;
        private readonly IFeatureSecurityService featureSecurityService;
        private ITargetService targetService;

        public ActionInfo(string actionName, string memberName, Type actionType, Type featureType, IFeatureSecurityService featureSecurityService)
        {
            ActionName = actionName;
            MemberName = memberName;
            ActionType = actionType;
            this.featureType = featureType;
            this.featureSecurityService = featureSecurityService;
        }

        public string Name { get; set; }

        public string ActionName { get; }

        public string MemberName { get; }

        public string Description { get; set; }

        public string GroupName { get; set; }

        public Type ActionType { get; }

        public ImageSource Image
        {
            get { return string.IsNullOrEmpty(ImagePath) ? null : new BitmapImage(new Uri(ImagePath, UriKind.RelativeOrAbsolute)); }
        }

        public string ImagePath { get; set; }

        public bool Default { get; set; }

        public Type EditorType { get; set; }

        public bool TargetDeviceDependent { get; set; }

        public ApTarget[] SupportedTargets { get; set; }

        public ITargetService TargetService
        {
            set { targetService = value; }
        }

        public bool KeyPanelIsSupported { get; set; }

        public bool HeadlessIsSupported { get; set; }

        /// <summary>No attribute marks an action as triggered otherwise than by the user, so every action is.</summary>
        public bool IsUserTriggered
        {
            get { return true; }
        }

        /// <summary>
        /// Supported when the feature the action needs (if any) is activated, and the current target
        /// is one the action names (an action naming none runs on every target).
        /// </summary>
        public bool IsSupported()
        {
            if (featureType != null && (featureSecurityService == null || !featureSecurityService.IsActivated(featureType)))
            {
                return false;
            }
            if (SupportedTargets == null || SupportedTargets.Length == 0 || targetService == null)
            {
                return true;
            }
            return SupportedTargets.Contains(targetService.GetCurrentTargetPlatform());
        }

        /// <summary>
        /// An action stays on a key panel or a headless terminal only where it says it supports one;
        /// on any other terminal it stays.
        /// </summary>
        public bool CanActionExistAsConfiguredOnTerminal(Core.Api.Actions.Interfaces.IAction action, ITerminal terminal)
        {
            if (terminal.IsKeyPanel && !KeyPanelIsSupported)
                return false;
            return !terminal.IsHeadless || HeadlessIsSupported;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public int CompareTo(IActionInfo other)
        {
            return other == null ? 1 : string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as IActionInfo);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
