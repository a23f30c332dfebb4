/*
 * Decides whether a type can be used as a control in the IDE for a given target platform. The
 * static constructor resolves the CF and WPF platform assemblies and loads their label types once.
 * The private checks then compare a type against those label types and against Control and
 * FrameworkElement through TypeHelper.IsAssignableFrom. IsTypeSupported applies the key-panel
 * filter first, driven by ControlMetadataAttribute, and then picks a check by target. Attributes
 * are read through ReflectionOnlyHelper for reflection-only assemblies and through TypeDescriptor
 * otherwise.
 */
namespace Peldevio.ApplicationFramework.Common.Ide
{
    using Core.Api.Platform;
    using Core.Controls.Api;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public static class TypeSupportVerifier
    {
        /// <summary>
        /// Only the name without its extension, System.Windows.Forms, is compared against
        /// referenced assembly names.
        /// </summary>
        private const string DotNetControlsAssemblyName = "System.Windows.Forms.dll";

        private static readonly Type CfTerminalControlType = typeof(Control);
        private static readonly Type CfTerminalLabelType;
        private static readonly Type WpfTerminalLabelType;
        private static readonly Type WpfTerminalControlType = typeof(FrameworkElement);

        /// <summary>
        /// Runs once, before the class is first used; an exception here surfaces as
        /// TypeInitializationException on that use and on every later one.
        /// </summary>
        static TypeSupportVerifier()
        {
            var dotNetCfAssembly = ReflectionOnlyHelper.GetAssemblyFromQualifiedName(Constants.DotNetCorePlatformAssemblyName);
            var wpfAssembly = ReflectionOnlyHelper.GetAssemblyFromQualifiedName(Constants.DotNetWpfPlatformAssemblyName);

            CfTerminalLabelType = ReflectionOnlyHelper.GetType(CoreIdeConstants.CFLabelTypeName, dotNetCfAssembly.Location);
            WpfTerminalLabelType = ReflectionOnlyHelper.GetType(CoreIdeConstants.WPFLabelTypeName, wpfAssembly.Location);
        }

        /// <summary>
        /// Example: with isKeyPanel true and metadata saying the type is not a key-panel type, this
        /// returns false at once. Otherwise CF30Win32 goes to IsTypeSupportedInCF and any other
        /// target goes to the control base-type check.
        /// </summary>
        public static bool IsTypeSupported(Type type, TargetPlatform target, bool isKeyPanel)
        {
            if (isKeyPanel && !TypeSupportedInKeyPanel(type))
            {
                return false;
            }

            if (target == TargetPlatform.CF30Win32)
            {
                return IsTypeSupportedInCF(type);
            }

            return IsWinFormsTerminalControlType(type);
        }

        /// <summary>
        /// Returns true for every type, so the CF30Win32 branch of IsTypeSupported and
        /// RemoteType.IsSupportedInCF are always true.
        /// </summary>
        public static bool IsTypeSupportedInCF(Type type)
        {
            return true;
        }

        public static bool TypeSupportedInKeyPanel(Type type)
        {
            // Attribute instances can't be created for reflection-only types, so the attribute
            // data is matched by full type name and its named arguments are read instead.
            if (type.Assembly.ReflectionOnly)
            {
                var controlMetadata = ReflectionOnlyHelper.GetCustomAttributes(type).FirstOrDefault(a => a.Constructor.ReflectedType.FullName == typeof(ControlMetadataAttribute).FullName);
                if (controlMetadata == null)
                {
                    return true;
                }

                if (controlMetadata.NamedArguments == null)
                {
                    return true;
                }
            
                // When IsKeyPanelType was not set by name, FirstOrDefault yields a default
                // argument struct with a null MemberInfo, and that case returns false.
                var property = controlMetadata.NamedArguments.FirstOrDefault(a => a.MemberInfo.Name == "IsKeyPanelType");
                if (property.MemberInfo == null)
                {
                    return false;
                }

                return (bool) property.TypedValue.Value;
            }
            
            // Without the attribute, a type counts as allowed in a key panel.
            var metadata = TypeDescriptor.GetAttributes(type).OfType<ControlMetadataAttribute>().FirstOrDefault();
            if (metadata == null)
            {
                return true;
            }

            return metadata.IsKeyPanelType;
        }


        public static bool IsControlType(Type type)
        {
            if (IsControlTypeInVS(type))
            {
                return true;
            }

            return IsWinFormsTerminalControlType(type);
        }

        /// <summary>
        /// Tests the type against the WPF base type, the WPF label, the CF label and the CF control
        /// type in that order; the first match returns true.
        /// </summary>
        private static bool IsWinFormsTerminalControlType(Type type)
        {
            if (Peldevio.ApplicationFramework.Common.Utilities.TypeHelper.IsAssignableFrom(type, WpfTerminalControlType))
            {
                return true;
            }

            if (Peldevio.ApplicationFramework.Common.Utilities.TypeHelper.IsAssignableFrom(type, WpfTerminalLabelType))
            {
                return true;
            }

            if (Peldevio.ApplicationFramework.Common.Utilities.TypeHelper.IsAssignableFrom(type, CfTerminalLabelType))
            {
                return true;
            }

            return Peldevio.ApplicationFramework.Common.Utilities.TypeHelper.IsAssignableFrom(type, CfTerminalControlType);
        }

        private static bool IsTypeSupportedInTarget(Type type)
        {
            return Peldevio.ApplicationFramework.Common.Utilities.TypeHelper.IsAssignableFrom(type, typeof(IDrawingPrimitive));
        }

        /// <summary>
        /// Types related to Control must come from an assembly whose reference to
        /// System.Windows.Forms carries the Retargetable flag. Any other type qualifies only if it
        /// relates to IDrawingPrimitive.
        /// </summary>
        private static bool IsControlTypeInVS(Type type)
        {
            if (Peldevio.ApplicationFramework.Common.Utilities.TypeHelper.IsAssignableFrom(type, CfTerminalControlType))
            {
                if (!type.Assembly.GetReferencedAssemblies().Cast<AssemblyName>().Where(
                    a => ((a.Flags & AssemblyNameFlags.Retargetable) == AssemblyNameFlags.Retargetable) && (a.Name == Path.GetFileNameWithoutExtension(DotNetControlsAssemblyName))).Any())
                {
                    return false;
                }
            }
            else if (!IsTypeSupportedInTarget(type))
            {
                return false;
            }

            return true;
        }

        private static bool IsContainerControlType(Type type)
        {
            Type primaryType = null;
            // Takes the first constructor argument of MappedCFTypeAttribute as the mapped type and
            // applies the control check to that type instead; a missing attribute or mapped type
            // gives false.
            if (type.Assembly.ReflectionOnly)
            {
                var mappedCFType = ReflectionOnlyHelper.GetCustomAttributes(type).FirstOrDefault(a => a.Constructor.ReflectedType.FullName == typeof(MappedCFTypeAttribute).FullName);
                if (mappedCFType == null)
                {
                    return false;
                }

                primaryType = ReflectionOnlyHelper.GetConstructorArguments(mappedCFType).FirstOrDefault().Value as Type;
            }
            else
            {
                var metadata = TypeDescriptor.GetAttributes(type).OfType<MappedCFTypeAttribute>().FirstOrDefault();
                if (metadata != null)
                {
                    primaryType = metadata.MappedCFType;
                }
            }

            if (primaryType != null)
            {
                return IsControlTypeInVS(primaryType);
            }

            return false;
        }
    }
}
