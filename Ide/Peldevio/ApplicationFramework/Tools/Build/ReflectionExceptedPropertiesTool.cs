using System;
using System.CodeDom;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Core.Api.DI;
using Core.Component.Engine.Design;
using Core.Controls.Api;

using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Adds a <see cref="ReflectionExceptedPropertiesService"/> allowing skipping properties or attributes on build.
    /// </summary>
    [PeldevioTool]
    public class ReflectionExceptedPropertiesTool : ToolBase
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IReflectionExceptedPropertiesService>(new ReflectionExceptedPropertiesService());
        }
    }

    /// <summary>
    /// Provides a way to suspend and resume the layout of a <see cref="Control"/> which remains usable even if an
    /// exception is thrown.
    /// </summary>
    public class SuspendResumeLayout : IDisposable
    {
        /// <summary>
        /// The <see cref="Control"/> whose layout is being suspended.
        /// </summary>
        private readonly Control _control;

        /// <summary>
        /// Determines whether or not to perform the layout when <see cref="_control"/> is resumed.
        /// </summary>
        private readonly bool _performLayout;

        /// <summary>
        /// Initializes a new instance of the <see cref="SuspendResumeLayout"/> class.
        /// </summary>
        /// <param name="objectToSuspend"> The <see cref="Control"/> whose layout should be suspended. </param>
        /// <param name="performLayout"> Determines whether or not to perform a layout when the control is resumed. </param>
        public SuspendResumeLayout(object objectToSuspend, bool performLayout)
        {
            // Any object is accepted; a non-Control leaves nothing suspended, and Dispose then
            // does nothing.
            _control = objectToSuspend as Control;
            _performLayout = performLayout;
            if (_control == null)
            {
                return;
            }

            _control.SuspendLayout();
        }

        /// <summary>
        /// Resumes layout of the control.
        /// </summary>
        protected virtual void Dispose()
        {
            if (_control == null)
            {
                return;
            }

            _control.ResumeLayout(_performLayout);
        }

        /// <inheritdoc/>
        void IDisposable.Dispose()
        {
            // Lets a using block resume layout even when the body throws.
            Dispose();
        }
    }

    /// <summary>
    /// Provides the GenerateMember and Modifiers extender properties for
    /// any <see cref="IComponent"/>, which decide whether a component is emitted
    /// as a field or as a local variable, and with which modifiers.
    /// </summary>
    [ProvideProperty("GenerateMember", typeof(IComponent))]
    [ProvideProperty("Modifiers", typeof(IComponent))]
    public class CodeModifiersExtenderProvider : IExtenderProvider
    {
        /// <summary>
        /// The mapping of type => modifiers
        /// </summary>
        private readonly Dictionary<Type, MemberAttributes?> _modifiersByType;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeModifiersExtenderProvider"/> class.
        /// </summary>
        public CodeModifiersExtenderProvider()
        {
            // The cache is keyed by exact runtime type; a null value is stored as a result,
            // meaning no member is generated.
            _modifiersByType = new Dictionary<Type, MemberAttributes?>();
        }

        /// <summary>
        /// Determines whether this object can extend the specified object.
        /// </summary>
        /// <param name="extendee">The object that would be extended.</param>
        /// <returns>True if this object can extend the specified extendee. Otherwise, false.</returns>
        protected virtual bool CanExtend(object extendee)
        {
            // LightComponent is excluded before the IComponent test, even though it may itself be
            // a component.
            if (extendee is LightComponent)
            {
                return false;
            }

            return extendee is IComponent;
        }

        /// <summary>
        /// Gets whether a member is generated for the specified component.
        /// </summary>
        /// <param name="component">The object whose property value is returned.</param>
        /// <returns>True if a member is generated. Otherwise, false.</returns>
        [DefaultValue(true)]
        [DesignOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public bool GetGenerateMember(IComponent component)
        {
            // The value depends only on the component's type, so every instance of one type
            // reports the same result.
            var componentType = component.GetType();
            var effectiveModifiers = GetEffectiveModifiers(componentType);
            return effectiveModifiers.HasValue;
        }

        /// <summary>
        /// Gets the code identifier modifiers for the specified component.
        /// </summary>
        /// <param name="component">The object whose property value is returned.</param>
        /// <returns>The code identifier modifiers.</returns>
        [DesignOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(MemberAttributes.Private)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public MemberAttributes GetModifiers(IComponent component)
        {
            var componentType = component.GetType();
            var effectiveModifiers = GetEffectiveModifiers(componentType);
            if (effectiveModifiers.HasValue)
            {
                return effectiveModifiers.Value;
            }

            // Private is returned when no member is generated, matching the DefaultValue so it is
            // never serialized.
            return MemberAttributes.Private;
        }

        private MemberAttributes? GetEffectiveModifiers(Type type)
        {
            MemberAttributes? modifiers;
            // Each type is evaluated once and stored, so a type's attribute is read at most once
            // per provider instance.
            if (!_modifiersByType.TryGetValue(type, out modifiers))
            {
                var scope = GetMemberScope(type);
                if (scope.HasValue)
                {
                    // A scope outside the three listed values leaves modifiers null, so such a
                    // type also gets no generated member.
                    switch (scope.Value)
                    {
                        case CodeGenerationAttribute.MemberAccess.Default:
                            modifiers = null;
                            break;
                        case CodeGenerationAttribute.MemberAccess.Private:
                            modifiers = MemberAttributes.Private;
                            break;
                        case CodeGenerationAttribute.MemberAccess.Internal:
                            // Internal maps to Assembly, which CodeDom emits as internal.
                            modifiers = MemberAttributes.Assembly;
                            break;
                    }
                }
                else
                {
                    // Types without the attribute default to a private field.
                    modifiers = MemberAttributes.Private;
                }

                _modifiersByType.Add(type, modifiers);
            }

            return modifiers;
        }

        private CodeGenerationAttribute.MemberAccess? GetMemberScope(Type type)
        {
            // Inherited attributes are included; when there are several, only the first one
            // returned is used.
            var codeGenerationAttribute = type.GetCustomAttributes(true).OfType<CodeGenerationAttribute>().FirstOrDefault();
            if (codeGenerationAttribute == null)
            {
                return null;
            }

            return codeGenerationAttribute.MemberScope;
        }

        /// <summary>
        /// Sets whether a member is generated for the specified component.
        /// </summary>
        /// <param name="comp"> The object whose property value is set.</param>
        /// <param name="generate"> Whether a member is generated.</param>
        public void SetGenerateMember(IComponent comp, bool generate)
        {
            // // Intentionaly left empty
        }

        /// <summary>
        /// Sets the code identifier modifiers for the specified component.
        /// </summary>
        /// <param name="comp"> The object whose property value is set.</param>
        /// <param name="modifiers"> The code identifier modifiers.</param>
        public void SetModifiers(IComponent comp, System.CodeDom.MemberAttributes modifiers)
        {
            // // Intentionaly left empty
        }

        /// <inheritdoc/>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            return CanExtend(extendee);
        }
    }

    /// <summary>
    /// A <see cref="CodeFormattingCodeDomSerializationProvider"/> that is capable of creating variables
    /// for components rather than root level fields.
    /// </summary>
    public class CompactCodeDomSerializationProvider : CodeFormattingCodeDomSerializationProvider
    {
        private const string ComponentCodeDomSerializerTypeName = "System.ComponentModel.Design.Serialization.ComponentCodeDomSerializer";
        private const string ControlCodeDomSerializerTypeName = "System.Windows.Forms.Design.ControlCodeDomSerializer";

        /// <summary>
        /// When emitting the <see cref="CodeDomSerializer"/> instead of returning the current serializer it
        /// returns an instance of <see cref="CompactComponentCodeDomSerializer"/>, <see cref="CompactControlCodeDomSerializer"/>,
        /// <see cref="CompactMemberCodeDomSerializer"/> or <see cref="CodeDomSerializer"/>. This aids in emitting components as
        /// variables rather than fields via a custom serializer.
        /// </summary>
        /// <inheritdoc cref="CodeFormattingCodeDomSerializationProvider.GetSerializer"/>
        protected override object GetSerializer(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
        {
            // Only component serializers are swapped; for other types the base provider decides.
            if (serializerType == typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer) && typeof(IComponent).IsAssignableFrom(objectType))
            {
                if (currentSerializer == null)
                {
                    // With no current serializer nothing can be wrapped, so the base provider
                    // supplies one.
                    return base.GetSerializer(manager, null, objectType, serializerType);
                }

                // Matched by full type name because these serializer types are not publicly
                // accessible.
                var currentType = currentSerializer.GetType().FullName;
                if (currentType == "System.ComponentModel.Design.Serialization.ComponentCodeDomSerializer")
                {
                    // Shared instances are returned rather than creating one per request.
                    return CompactComponentCodeDomSerializer.abyr;
                }

                if (currentType == "System.Windows.Forms.Design.ControlCodeDomSerializer")
                {
                    return CompactControlCodeDomSerializer.abzc;
                }

                return currentSerializer;
            }

            if (serializerType == typeof(System.ComponentModel.Design.Serialization.MemberCodeDomSerializer))
            {
                // Returning null when the serializer is already a compact one stops it being
                // wrapped a second time.
                if (currentSerializer is CompactMemberCodeDomSerializer)
                {
                    return null;
                }

                // A serializer of any other kind is not replaced; null leaves the current choice
                // in place.
                var currentMember = currentSerializer as System.ComponentModel.Design.Serialization.MemberCodeDomSerializer;
                if (currentMember == null)
                {
                    return null;
                }

                return new CompactMemberCodeDomSerializer(currentMember);
            }

            return base.GetSerializer(manager, currentSerializer, objectType, serializerType);
        }
    }
}
