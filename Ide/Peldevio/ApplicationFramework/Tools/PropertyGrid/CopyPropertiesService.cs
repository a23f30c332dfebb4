/*
 * Answers the property grid's copy questions and performs copies by handing them to one
 * PropertiesCopyPersister, adding only null checks on the object. The persister is created on
 * first use of any member and then reused, so every call shares that one instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls.WpfPropertyGrid;
using Peldevio.ApplicationFramework.Controls.Utilities;

namespace Peldevio.ApplicationFramework.Tools.PropertyGrid
{
    public class CopyPropertiesService : ICopyPropertiesService
    {
        private PropertiesCopyPersister _persister;
        /// <summary>
        /// Created on first access and cached in _persister, so later calls reuse the same
        /// instance.
        /// </summary>
        private PropertiesCopyPersister Persister => _persister ?? (_persister = new PropertiesCopyPersister());

        bool ICopyPropertiesService.IsCopySupported(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return Persister.IsObjectInScreen(obj);
        }

        /// <summary>
        /// A null object gives false before the descriptor is looked at; otherwise the answer
        /// depends only on the descriptor, not on the object.
        /// </summary>
        bool ICopyPropertiesService.IsCopySupported(object obj, PropertyDescriptor propDescriptor)
        {
            if (obj == null)
            {
                return false;
            }
            return Persister.IsCopySupported(propDescriptor);
        }

        /// <summary>
        /// The object and descriptors go to the persister unchanged, with no null check of their
        /// own.
        /// </summary>
        void ICopyPropertiesService.Copy(object obj, IEnumerable<PropertyDescriptor> propDescriptors)
        {
            Persister.Copy(obj, propDescriptors);
        }
    }
}
