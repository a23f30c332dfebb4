/*
 * Site whose name is set at construction by the name creation service from the service container,
 * using the container and the component's runtime type.
 */
using System.ComponentModel;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class BindableSite : LightSite
    {
        public BindableSite(IComponent component, IContainer container)
            : base(component, container)
        {
            INameCreationServiceCF serv = ServiceContainerCF.GetService<INameCreationServiceCF>();

            m_Name = serv.CreateNameSimple(m_Container, m_Component.GetType());
        }

    }
}
