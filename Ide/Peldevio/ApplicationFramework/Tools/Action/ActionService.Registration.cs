using System.Linq;
using System.Reflection;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    public partial class ActionService
    {
        /// <summary>
        /// Registers the action a method's ActionAttribute declares (methods without one are no
        /// actions): its texts looked up in the attribute's resources, else the IDE's texts.
        /// </summary>
        private void RegisterActionTypeFromMemberInfo(MethodInfo memberInfo)
        {
            var attribute = (ActionAttribute)memberInfo.GetCustomAttributes(typeof(ActionAttribute), true).FirstOrDefault();
            if (attribute == null)
            {
                return;
            }

            var actionType = memberInfo.ReflectedType;
            string actionName = this.GetActionName(attribute);
            if (this.ActionInfos.Any(a => a.ActionType == actionType && a.ActionName == actionName))
            {
                return;
            }

            string assemblyName = this.GetAssemblyName(attribute);
            string resourceName = this.GetTextResourceName(attribute);
            var actionInfo = new ActionInfo(actionName, this.GetActionMemberName(attribute, memberInfo), actionType, attribute.FeatureType, this.featureSecurityServiceIde)
            {
                Name = this.GetLocalizedResourceName(actionType, attribute.ActionName, assemblyName, resourceName),
                Description = this.GetLocalizedResourceName(actionType, this.GetDescription(attribute), assemblyName, resourceName),
                GroupName = this.GetLocalizedResourceName(actionType, this.GetActionGroupName(attribute), assemblyName, resourceName),
                ImagePath = attribute.Image,
                Default = attribute.DefaultAction,
                EditorType = attribute.EditorType,
                TargetDeviceDependent = attribute.TargetDeviceDependent,
                SupportedTargets = attribute.SupportedTargets,
                KeyPanelIsSupported = attribute.KeyPanelIsSupported != KeyPanelSupport.Unsupported,
                HeadlessIsSupported = attribute.HeadlessIsSupported != HeadlessSupport.OnlyPanelsWithDisplay,
                TargetService = ServiceContainerCF.GetServiceSafe<ITargetService>(),
            };
            this.ActionInfos.Add(actionInfo);
        }
    }
}
