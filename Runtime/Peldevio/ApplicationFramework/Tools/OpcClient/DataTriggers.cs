/*
 * Holds data triggers for an owning component by passing the owner and an entry type to OwnedList,
 * with the one-argument constructor using DataTrigger as that type.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class DataTriggers : OwnedList<IDataTrigger>
    {
        public DataTriggers(IComponent owner) : base(owner, typeof(DataTrigger))
        {
        }
        /// <summary>
        /// Takes the entry type from the caller instead of DataTrigger, passing it to the base as
        /// typeToCreate.
        /// </summary>
        public DataTriggers(IComponent owner, Type typeToCreate) : base(owner, typeToCreate)
        {
        }

    }
}
