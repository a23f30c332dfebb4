/*
 * Holds a list of integer panel hardware ids that starts empty. The list is a settable property
 * whose contents the designer serializes.
 */
using Peldevio.ApplicationFramework.Interfaces.License;
using System.Collections.Generic;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.License
{
    public class PanelHardwareIdList : IPanelHardwareIdList
    {
        private List<int> _idList;

        public PanelHardwareIdList()
        {
            IdList = new List<int>();
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public List<int> IdList
        {
            get { return _idList; }
            // Any list can be assigned here, including null, replacing the empty one from the
            // constructor.
            set { _idList = value; }
        }
    }
}
