/*
 * Owns the bindable list of routes and has its own RouteMessage. It adds routes in three forms
 * (new, with a given Guid, or an existing route), switches distributors on or off by type and
 * checks route contacts against the address book.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRouteManager
    {
        BindingList<IRoute> Routes { get; set; }

        void RouteMessage(ITransferAlarmEvent transferAlarmEvent);
        IRoute AddRoute();
        IRoute AddRoute(Guid guid);
        void AddRoute(IRoute route);
        bool DeleteRoute(IRoute route);
        IRoute CreateRoute();
        void EnableDistributor(DistributorType distributorType, bool enabled);
        bool IsDistributorEnabled(DistributorType distributorType);
        ContactValidationResult ValidateRouteContactsExistInAddressBook();
    }
}
