/*
 * Supplies MEF exports by contract name: RegisterContract maps a name to a type with a public
 * parameterless constructor, and GetExportsCore answers an import for that name with one export
 * whose value Activator creates when requested. Export metadata comes from the type's
 * ControlMetadataAttribute.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using Core.Controls.Api;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
    class ChartExportProvider : ExportProvider
    {
        readonly Dictionary<string, System.Type> _contracts = new Dictionary<string, System.Type>();
        public void RegisterContract(string contractName, System.Type type)
        {
            if (type == null) throw new System.ArgumentNullException(avn.aabt(22203));
            if(!typeof(object).IsAssignableFrom(type)) throw new System.ArgumentException(avn.aabt(22192)+type.FullName +avn.aabt(22178));
            if(type.GetConstructor(System.Type.EmptyTypes)==null)throw new System.ArgumentException(avn.aabt(22192) + type.FullName + avn.aabt(22144));
            // Registering a name again replaces the earlier type rather than throwing.
            _contracts[contractName] = type;
        }
        protected override System.Collections.Generic.IEnumerable<Export> GetExportsCore(ImportDefinition definition, AtomicComposition atomicComposition)
        {
            System.Type type;
            // An unregistered contract name yields an empty sequence.
            if (!_contracts.TryGetValue(definition.ContractName, out type))
                yield break;
            yield return new Export(CreateExportDefinition(type), () => System.Activator.CreateInstance(type));
        }

        ExportDefinition CreateExportDefinition(System.Type type)
        {
            IDictionary<string, object> metadata = new Dictionary<string, object>();
            // First() throws if the type lacks ControlMetadataAttribute, so every registered type
            // must carry it.
            var attribute = (Core.Controls.Api.ControlMetadataAttribute)type.GetCustomAttributes(typeof(Core.Controls.Api.ControlMetadataAttribute)).First();
            var properties = attribute.GetType().GetProperties();
            for (int index = 0; index < properties.Length; index++)
            {
                var property = properties[index];
                var value = property.GetValue(attribute);
                // Properties whose value is null are skipped, so metadata holds only set values.
                if (value != null) metadata.Add(property.Name, value);
            }
            return new ExportDefinition(avn.aabt(22239), metadata);

        }
    }
}
