/*
 * An index register pairs a short register number with a value and, whenever that value changes,
 * writes it as an Int16 to the controller at that number through PutIndexValue. The controller is
 * found lazily among the OPC client service's controllers by a stored name and cached once found.
 * RegisterValue can also be called directly to push the current value again. A shared None
 * instance stands for "no register", and the explicit interface members forward to the public ones
 * so the same guards and notifications apply.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    [CodeGenerationAttribute(false)]
    public class IndexRegister : DataConnectionDesignerItemBase, IIndexRegister
    {
        public const short NoneIndexNumber = 0x0000;

        public static readonly IndexRegister None;

        /// <summary>
        /// Builds None once per type, with an empty name and register number 0, the value no real
        /// register uses.
        /// </summary>
        static IndexRegister()
        {
            IndexRegister noneRegister = new IndexRegister();
            ((RootComponent)noneRegister).Name = string.Empty;
            noneRegister.IndexNumber = IndexRegister.NoneIndexNumber;
            None = noneRegister;
        }

        private short indexNumber;

        private string controllerName;

        /// <summary>
        /// Gets or sets the index number.
        /// </summary>
        public short IndexNumber
        {
            get
            {
                return this.indexNumber;
            }
            set
            {
                // Skipping unchanged values keeps PropertyChanged from firing when nothing
                // changed.
                if (this.indexNumber == value)
                {
                    return;
                }

                this.indexNumber = value;
                base.FirePropertyChanged("IndexNumber");
            }
        }

        private IOpcClientServiceCF OpcClientService
        {
            get
            {
                // The service is looked up again on every access rather than held, so its result
                // can be null wherever it is read.
                return ServiceContainerCF.GetService<IOpcClientServiceCF>();
            }
        }

        private IDataSourceContainer controller;

        [PeldevioBrowsable(false)]        
        [EditorBrowsable(EditorBrowsableState.Never)]        
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IDataSourceContainer Controller
        {
            get
            {
                // Only a found controller is cached; while no name matches, every get repeats the
                // search, and FirstOrDefault takes the first of several same-named controllers.
                // Changing controllerName after a match no longer changes the result.
                if (this.controller == null)
                {
                    this.controller = this.OpcClientService.Controllers.Where(dataSourceContainer => dataSourceContainer.Name == this.controllerName).FirstOrDefault();
                }
                return this.controller;
            }
            set
            {
                this.controller = value;
            }
        }

        [PeldevioBrowsable(false)]        
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ControllerName
        {
            get
            {
                // Once a controller resolves, its own name is returned rather than the stored
                // controllerName.
                if (Controller != null)
                {
                    return Controller.Name;
                }
                return this.controllerName;
            }
            set
            {
                this.controllerName = value;
            }
        }

        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Both sides are object, so this compares references; a value boxed anew still
                // counts as a change.
                if (base.Value == value)
                {
                    return;
                }

                // The value must be stored first because RegisterValue reads it back through
                // Value.
                base.Value = value;
                RegisterValue();
            }
        }

        /// <inheritdoc/>
        protected override object Parent
        {
            get
            {
                // Without the service there is no global controller to act as parent.
                if (this.OpcClientService == null)
                {
                    return null;
                }
                return this.OpcClientService.GlobalController;
            }
        }

        public void RegisterValue()
        {
            // Without a resolved controller the write is dropped without error.
            if (Controller == null)
            {
                return;
            }

            // Convert.ToInt16 turns an int 42 into 42 and null into 0, but throws on values
            // outside -32768..32767 or values it cannot convert.
            Controller.PutIndexValue(IndexNumber, Convert.ToInt16(Value));
        }

        /// <summary>
        /// Gets or sets the index number.
        /// </summary>
        short IIndexRegister.IndexNumber
        {
            // Going through the public property keeps its equality guard and change notification.
            get
            {
                return this.IndexNumber;
            }
            set
            {
                this.IndexNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        string IIndexRegister.Name
        {
            get
            {
                return ((RootComponent)this).Name;
            }
            set
            {
                ((RootComponent)this).Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the data connection.
        /// </summary>
        string IIndexRegister.DataConnection
        {
            get
            {
                return base.DataConnection;
            }
            set
            {
                base.DataConnection = value;
            }
        }
    }
}
