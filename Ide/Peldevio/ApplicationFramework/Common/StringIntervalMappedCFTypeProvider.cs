using System.Windows;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Gets/Sets the bindings and mapping for the StringInterval(CF) type.
    /// </summary>
    public class StringIntervalMappedCFTypeProvider : MappedCFTypeProvider<StringInterval>
    {
        /// <summary>
        /// Construct mapped type provider
        /// </summary>
        public StringIntervalMappedCFTypeProvider(StringInterval sourceObject) : base(sourceObject)
        {
        }

        /// <summary>
        /// Gets the respective mapped type to a SourceObject. 
        /// </summary>
        protected override System.Type MappedCFType => 
                BindingOperations.GetBinding(SourceObject, SourceObject.GetDependencyProperty(StringInterval.ValuePropertyName)) != null ? typeof(BindableStringIntervalCF) : typeof(StringIntervalCF);
    }
}
