/*
 * Acts as the fallback rebinder: it accepts every cross reference. On Rebind it tries four ways to
 * point a target at a new name and stops at the first one that applies. In order, these are a
 * structured binding on the default property, a data trigger's connection, an index register's
 * connection, and an ordinary property binding found through a binder factory. The two services
 * are held as lazy handles and are read through .Value only inside the strategies that need them.
 */
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel.Composition;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
using Peldevio.ApplicationFramework.Interfaces.Bindings;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    /// <summary>
    /// MEF exports this class under the fallback contract, not the ordinary rebinder interface.
    /// </summary>
    [Export(typeof(IFallbackCrossReferenceRebinder))]
    internal sealed class GeneralCrossReferenceRebinder : IFallbackCrossReferenceRebinder
    {
        #region Private class members
        private readonly ILazy<IDataCommandFacade> dataCommandFacade;
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;
        #endregion

        #region Public Constructor
        /// <summary>
        /// Passes lazy handles taken from the service container to the main constructor.
        /// </summary>
        public GeneralCrossReferenceRebinder() : this(
            ServiceContainerCF.GetServiceLazy<IDataCommandFacade>(),
            ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>())
        { }

        public GeneralCrossReferenceRebinder(ILazy<IDataCommandFacade> dataCommandFacade, ILazy<IPropertyBinderFactory> propertyBinderFactory)
        {
            // Both handles must be non-null; this is checked at construction, not when the
            // services are first used.
            Assert.IsNotNull(dataCommandFacade, "Data binding is required");
            Assert.IsNotNull(propertyBinderFactory, "Data binding is required");
            this.dataCommandFacade = dataCommandFacade;
            this.propertyBinderFactory = propertyBinderFactory;
        }
        #endregion

        #region Implemented Interfaces
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            // True for every item and category.
            return true;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // Order matters. A target that is both a structured mapper and data-bound is handled
            // as structured, and a data trigger or index register never reaches the
            // property-binding step. False means none of the four applied.
            if (RebindStructuredBinding(target, crossReference, newName))
            {
                return true;
            }

            if (RebindDataTrigger(target, newName))
            {
                return true;
            }

            if (RebindIndexRegister(target, newName))
            {
                return true;
            }

            if (RebindDataBinding(target, crossReference, newName))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Private class methods
        private bool RebindStructuredBinding(object target, ICrossReferenceItem crossReference, string newName)
        {
            IStructuredBindingMapperIde structuredBindingMapper = target as IStructuredBindingMapperIde;

            if (structuredBindingMapper != null)
            {
                string defaultProperty = structuredBindingMapper.GetStructuredDefaultProperty();
                // Acts only when the reference targets the mapper's structured default property. A
                // binding from a structured source named newName is then set on that property
                // through the data command facade.
                if (crossReference.TargetPropertyName == defaultProperty)
                {
                    dataCommandFacade.Value.Bind(new StructuredBindingSourceDescription(newName),
                        new BindingTargetDescription(target, crossReference.TargetPropertyName), null, true);

                    return true;
                }
            }

            return false;
        }

        private bool RebindDataTrigger(object target, string newName)
        {
            // A data trigger is rebound whatever property the reference names, by overwriting its
            // DataConnection.
            IDataTrigger dataTrigger = target as IDataTrigger;

            if (dataTrigger == null)
            {
                return false;
            }
            dataTrigger.DataConnection = newName;

            return true;
        }

        private bool RebindIndexRegister(object target, string newName)
        {
            // Same handling as the data trigger case, applied to index registers.
            IIndexRegister dataTrigger = target as IIndexRegister;

            if (dataTrigger == null)
            {
                return false;
            }
            dataTrigger.DataConnection = newName;

            return true;
        }

        private bool RebindDataBinding(object target, ICrossReferenceItem crossReference, string newName)
        {
            // Needs a binder for the target, a non-null target property name and an existing
            // binding on that property. A property with no binding is left untouched and reported
            // as not rebound.
            IPropertyBinder propertyBinder = propertyBinderFactory.Value.GetPropertyBinder(target);
            if (propertyBinder == null)
            {
                return false;
            }

            if (crossReference.TargetPropertyName == null)
            {
                return false;
            }

            if (propertyBinder.GetBinding(target, crossReference.TargetPropertyName) != null)
            {
                propertyBinder.RebindDataItem(target, newName, crossReference.TargetPropertyName);
                return true;
            }

            return false;
        }
        #endregion
    }
}
