using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Core.Component.Api.CodeGeneration
{
    /// <summary>
    /// The type serializer of the designed root components: the framework's type declaration,
    /// where a root marked <see cref="CustomTypeCodeDomSerializerOptionsAttribute"/> with
    /// AddPropertiesForFields gets its public component fields turned into properties (the field
    /// becomes private and prefixed, the property takes its name).
    /// </summary>
    public class CustomTypeCodeDomSerializer : TypeCodeDomSerializer
    {
        public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
        {
            CodeTypeDeclaration typeDeclaration = base.Serialize(manager, root, members);

            var options = TypeDescriptor.GetAttributes(root)[typeof(CustomTypeCodeDomSerializerOptionsAttribute)] as CustomTypeCodeDomSerializerOptionsAttribute;
            if (options != null && options.AddPropertiesForFields)
            {
                ICodeGenerationHelper codeGenerationHelper = new CodeGenerationHelper(typeDeclaration, root);
                codeGenerationHelper.AddPropertiesForFields();
            }

            return typeDeclaration;
        }
    }
}
