/*
 * Bindings collection that gives a DynamicBinding an optimized path. When the binding reports
 * support for the bound component, it attaches itself, is put straight into the inner list and
 * updates its destination, bypassing the base add logic. Removal mirrors this: optimized bindings
 * detach themselves and all others go to the base.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class DynamicControlBindingsCollection : ControlBindingsCollection
    {
        public DynamicControlBindingsCollection(IBindableComponent control)
            : base(control)
        {
            
        }

        protected override void AddCore(Binding dataBinding)
        {
            if (dataBinding is DynamicBinding)
            {
                DynamicBinding bindingToAdd = (DynamicBinding) dataBinding;

                if (bindingToAdd.SupportsOptimizedBinding(BindableComponent))
                {
                    bindingToAdd.AddOptimizedBinding(BindableComponent);
                    List.Add(bindingToAdd);
                    bindingToAdd.UpdateDestination();

                    return;
                }
            }

            base.AddCore(dataBinding);
        }

        protected override void RemoveCore(Binding dataBinding)
        {
            if (dataBinding is DynamicBinding)
            {
                DynamicBinding bindingToRemove = (DynamicBinding) dataBinding;

                // Only bindings attached through the optimized path are detached here; a
                // DynamicBinding that was added normally is removed by the base.
                if (bindingToRemove.IsOptimizedBinding)
                {
                    bindingToRemove.RemoveOptimizedBinding();
                    List.Remove(dataBinding);

                    return;
                }
            }

            base.RemoveCore(dataBinding);
        }

        protected override void ClearCore()
        {
            // We need to loop over all our bindings one by one
            // this is to allow the base to remove any remaining two-way
            // bindings
            for (int i = Count - 1; i >= 0; i--)
            {
                Binding binding = this[i];

                RemoveCore(binding);
            }
        }
    }
}
