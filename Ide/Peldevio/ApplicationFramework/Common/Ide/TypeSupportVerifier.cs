/*
 * Decides whether a control type may be used for a target platform and, optionally, inside a key
 * panel. The static constructor resolves the base types that the checks compare against: two
 * reflection-only System.Windows.Forms.Control types, Common.SmartForm from the assembly resolved
 * for mscorlib.PocketPC, the desktop Control and FrameworkElement. IsTypeSupported runs the key
 * panel check first. It then takes either the compact framework path, which accepts compact
 * framework forms or types mapped to one through MappedCFTypeAttribute, or the base type test.
 * Attributes are read through ReflectionOnlyHelper for reflection-only assemblies and through
 * TypeDescriptor otherwise.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Core.Api.Platform;
using Core.Controls.Api;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide
{
    public static class TypeSupportVerifier
    {
        private const string SystemWindowsForms = "System.Windows.Forms.dll";
        private const string WindowsFormControl = "System.Windows.Forms.Control";
        private static readonly Type SystemWindowsFormsType;
        private static readonly Type WindowsFormsControlType;
        private static readonly Type FrameworkElementType;
        private static readonly Type CompactFrameworkFormType;
        private static readonly Type CommonSmartFormType;

        static TypeSupportVerifier()
        {
            var cfMscorlibAssembly = ReflectionOnlyHelper.GetAssemblyFromQualifiedName("mscorlib.PocketPC");


            // This field and CompactFrameworkFormType both hold a type named
            // System.Windows.Forms.Control; this one is loaded from the file under the compact
            // framework path, the other from the assembly found by name.
            SystemWindowsFormsType = ReflectionOnlyHelper.GetType(WindowsFormControl, Path.Combine(Core.Controls.Api.Platform.Directories.CompactFrameworkPath, SystemWindowsForms));
            CommonSmartFormType = ReflectionOnlyHelper.GetType("Common.SmartForm", cfMscorlibAssembly.Location);

            WindowsFormsControlType = typeof(System.Windows.Forms.Control);
            FrameworkElementType = typeof(FrameworkElement);

            var sysWindowsFormsAsm = ReflectionOnlyHelper.GetAssemblyFromQualifiedName(SystemWindowsForms);
            CompactFrameworkFormType = ReflectionOnlyHelper.GetType(WindowsFormControl, sysWindowsFormsAsm.Location);
        }

        public static bool IsTypeSupported(Type type, TargetPlatform target, bool isKeyPanel)
        {
            // A key panel rejection comes before every platform check, so a type barred from key
            // panels returns false on both targets.
            if (isKeyPanel && TypeSupportedInKeyPanel(type) == false)
            {
                return false;
            }

            // Compact framework targets return the compact framework result alone and never reach
            // IsFrameworkOrAssemblyType.
            if (target == TargetPlatform.CompactFramework)
            {
                return IsTypeSupportedInCF(type);
            }

            if (IsFrameworkOrAssemblyType(type) == false)
            {
                return false;
            }

            return true;
        }

        public static bool IsTypeSupportedInCF(Type type)
        {
            if (IsCompactFrameworkForm(type))
            {
                return true;
            }

            return IsTypeInCompactFrameworkAssemblySet(type);
        }

        public static bool TypeSupportedInKeyPanel(Type type)
        {
            if (type.Assembly.ReflectionOnly)
            {
                // Reflection-only attribute data cannot be matched to the runtime attribute type
                // by identity, so the match compares the full name of the constructor's reflected
                // type.
                var keyPanelAttributeCustomAttribute = ReflectionOnlyHelper
                    .GetCustomAttributes(type)
                    .FirstOrDefault(a =>
                        a.Constructor.ReflectedType.FullName == typeof(Core.Controls.Api.ControlMetadataAttribute).FullName);

                // A type without ControlMetadataAttribute, or one whose attribute data has no
                // named arguments, is allowed in key panels.
                if (keyPanelAttributeCustomAttribute == null)
                {
                    return true;
                }

                if (keyPanelAttributeCustomAttribute.NamedArguments == null)
                {
                    return true;
                }

                var namedArgumentOfKeyPanel = keyPanelAttributeCustomAttribute
                    .NamedArguments
                    .FirstOrDefault(a => a.MemberInfo.Name == "IsKeyPanelType");

                // When the attribute is present but IsKeyPanelType was not set by name,
                // FirstOrDefault yields a default named argument with a null MemberInfo and the
                // type is rejected; the runtime path below returns the property's value instead.
                return namedArgumentOfKeyPanel.MemberInfo == null ? false : (bool)namedArgumentOfKeyPanel.TypedValue.Value;
            }

            var ctrlAttribute = TypeDescriptor
                .GetAttributes(type)
                .OfType<Core.Controls.Api.ControlMetadataAttribute>()
                .FirstOrDefault();

            if (ctrlAttribute == null)
            {
                return true;
            }

            return ctrlAttribute.IsKeyPanelType;
        }

        /// <summary>
        /// Unlike IsTypeSupported, this ignores the target platform and key panels and accepts any
        /// type that passes either the compact framework form test or the base type test.
        /// </summary>
        public static bool IsControlType(Type type)
        {
            if (IsCompactFrameworkForm(type))
            {
                return true;
            }

            return IsFrameworkOrAssemblyType(type);
        }

        private static bool IsFrameworkOrAssemblyType(Type type)
        {
            if (TypeHelper.IsAssignableFrom(type, FrameworkElementType) ||
                TypeHelper.IsAssignableFrom(type, CommonSmartFormType) ||
                TypeHelper.IsAssignableFrom(type, CompactFrameworkFormType) ||
                TypeHelper.IsAssignableFrom(type, WindowsFormsControlType))
            {
                return true;
            }

            return TypeHelper.IsAssignableFrom(type, SystemWindowsFormsType);
        }

        private static bool IsDrawingPrimitive(Type type)
        {
            return TypeHelper.IsAssignableFrom(type, typeof(IDrawingPrimitive));
        }

        private static bool IsCompactFrameworkForm(Type type)
        {
            // IMPORTANT NOTE WHEN MODIFYING THIS FUNCTION:
            // BE REALLY SURE THAT ALL THE CHECKS EXECUTED BY THIS FUNCTION ARE CURRENT VALID SINCE THEN
            // IT WILL BE EXECUTED TO CHECK IF THE ITEMS CAN BE LOADED CORRECTLY
            // ADDING/MODIFYING THE CHECKS IN THIS FUNCTION WILL MOST LIKELY INVALIDATE EXISTING CF PROJECTS

            if (TypeHelper.IsAssignableFrom(type, SystemWindowsFormsType))
            {
                return true;
            }

            if (TypeHelper.IsAssignableFrom(type, WindowsFormsControlType))
            {
                // A desktop Control subclass counts as a compact framework form only when its
                // assembly references System.Windows.Forms marked Retargetable. Otherwise it
                // returns false here and never reaches the IDrawingPrimitive check.
                return type.Assembly.GetReferencedAssemblies()
                    .Cast<AssemblyName>()
                    .Where(IsRetargetableWindowsFormsReference).Any();
            }

            return IsDrawingPrimitive(type);
        }

        private static bool IsTypeInCompactFrameworkAssemblySet(Type type)
        {
            Type attributeSpecifiedType = null;

            if (type.Assembly.ReflectionOnly)
            {
                var attributeCustomAttribute = ReflectionOnlyHelper
                    .GetCustomAttributes(type)
                    .FirstOrDefault(a =>
                        a.Constructor.ReflectedType.FullName == typeof(Core.Controls.Api.Mappings.MappedCFTypeAttribute).FullName);

                if (attributeCustomAttribute == null)
                {
                    return false;
                }

                var constructorArgAttribute =
                    ReflectionOnlyHelper
                    .GetConstructorArguments(attributeCustomAttribute)
                    .FirstOrDefault();

                // Only the first constructor argument is used; if its value is not a Type, the
                // cast yields null and the method returns false.
                attributeSpecifiedType = constructorArgAttribute.Value as Type;
            }
            else
            {   
                var attribute = TypeDescriptor
                .GetAttributes(type)
                .OfType<Core.Controls.Api.Mappings.MappedCFTypeAttribute>()
                .FirstOrDefault();

                if (attribute != null)
                {
                    attributeSpecifiedType = attribute.MappedCFType;
                }
            }

            if(attributeSpecifiedType != null)
            {
                // The mapped type is tested only with IsCompactFrameworkForm, so a mapping does
                // not follow a further MappedCFTypeAttribute on the mapped type.
                return IsCompactFrameworkForm(attributeSpecifiedType);
            }

            return false;
        }

        private static bool IsRetargetableWindowsFormsReference(AssemblyName assemblyName)
        {
            if ((assemblyName.Flags & AssemblyNameFlags.Retargetable) == AssemblyNameFlags.Retargetable)
            {
                // The name is compared with System.Windows.Forms, the file name without its
                // extension, using a case-sensitive match; a reference without the Retargetable
                // flag never matches.
                return assemblyName.Name == Path.GetFileNameWithoutExtension(SystemWindowsForms);
            }

            return false;
        }
    }
}
