/*
 * Catalog of designer and control types for the IDE. It answers info queries by Type or by type
 * name, lists designers, devices, controls and third-party controls, and resolves toolbox items to
 * types. Paired Register and Clear methods maintain the sets of invisible designer types and of
 * non-addable designer and control types.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITypeListService
    {
        /// <summary>
        /// Third-party controls are added and removed as IRemoteType sequences, while the info
        /// lookups take loaded Type objects.
        /// </summary>
        void AddThirdPartyControls(IEnumerable<IRemoteType> types);
        void RemoveThirdPartyControls(IEnumerable<IRemoteType> types);

        string ThirdPartyFolderPath { get; }

        IDesignerInfo GetDesignerInfo(Type type);
        IControlInfo GetControlInfo(Type type);
        IControlInfo GetControlInfo(string typeName);
        IControlInfo GetThirdPartyControlInfo(Type type);
        IEnumerable<IDesignerInfo> GetDesigners();
        IEnumerable<IDesignerInfo> GetVisibleDesigners();
        List<IDesignerInfo> GetDevices();
        List<IControlInfo> GetControls();
        List<IControlInfo> GetThirdPartyControls();
        Type GetType(ToolboxItem toolboxItem);
        Type GetCreateType(ToolboxItem toolboxItem);
        bool IsDesignerTypeAddable(Type registeredDesignerType);
        bool IsMultipleInstancesSupported(Type type);
        void SetupTypeDescriptionProviders();
        bool IsControlTypeSupported(string fullTypeNameString);
        void UpdateThirdPartyToolboxItems();
        void RegisterInvisibleDesignerTypes(Type registeredDesignerType);
        void ClearInvisibleDesignerTypes();
        void RegisterNonAddableDesignerType(Type registeredDesignerType);
        void ClearNonAddableDesignerTypes();
        void RegisterNonAddableControlType(Type registeredControlType);
        void ClearNonAddableControlTypes();
    }
}
