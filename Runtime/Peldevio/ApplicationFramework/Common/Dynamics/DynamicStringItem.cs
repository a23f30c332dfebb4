using System;
using System.ComponentModel;
using log4net;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Implements the dynamic item of the dynamic string
    /// </summary>
    [PeldevioDefaultProperty(ValuePropertyName)]
    [ComponentSerializationWithoutSite]
    public class DynamicStringItem : BindableObject, IDynamicStringItem, IParentContainer, IDisplayName
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DynamicStringItem));

        private const string ValuePropertyName = "Value";
        
        private int m_TextIndex;

        private int m_DynamicIndex;

        private object m_Value;

        private string m_TextLibraryGroupName;

        private DynamicStringEventHandler m_Changed;
        
        private readonly ILazy<IGlobalReferenceService> m_GlobalReferenceService;

        private IDynamicString m_ParentDynamicString;

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicStringItem"/> class.
        /// </summary>
        public DynamicStringItem()
        {
            m_TextIndex = -1;
            m_Value = null;
            m_DynamicIndex = 0;
            m_GlobalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
        }
        #endregion

        #region ctor2
        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicStringItem"/> class.
        /// </summary>
        /// <param name="textIndex">The index of the text dataset.</param>
        /// <param name="dynamicIndex">The index of the dynamic dataset.</param>
        public DynamicStringItem(int textIndex, int dynamicIndex)
            : this()
        {
            m_TextIndex = textIndex;
            m_DynamicIndex = dynamicIndex;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the index of the dynamic dataset.
        /// </summary>
        public virtual int DynamicIndex
        {
            get { return m_DynamicIndex; }
            set
            {
                if (m_DynamicIndex == value)
                {
                    return;
                }
                m_DynamicIndex = value;
                FireDynamicItemChanged(); // update UI
            }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        protected string Text
        {
            get
            {
                return String.Format("IndexInInvalidDynamicItemIndexformat", m_DynamicIndex);
            }
        }

        /// <summary>
        /// Gets or sets the index of the text dataset.
        /// </summary>
        public virtual int TextIndex
        {
            get { return m_TextIndex; }
            set { m_TextIndex = value; }
        }

        /// <summary>
        /// Gets or sets the value of the dynamic dataset.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual object Value
        {
            get
            {
                if (PeldevioDesignerProperties.IsInDesignMode)
                    return m_Value;
                    
                IValue value = m_GlobalReferenceService.Value.GetObject<IValue>(DataConnection);
                if (value == null)
                {
                    return m_Value;
                }
                    
                return value.Value;
            }
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                FireDynamicItemChanged(); // update UI
            }
        }

        /// <summary>
        /// Gets or sets the data connection.
        /// </summary>
        /// <value>The data connection.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual string DataConnection
        {
            get
            {
                return PropertyBinderFactoryCF.GetPropertyBinder(this).GetBoundDataItemName(this, "Value");
            }
            set
            {
                PropertyBinderFactoryCF.GetPropertyBinder(this).BindToRealtimeDataItem(this, value, "Value", null);
            }
        }

        /// <summary>
        /// Gets or sets the name of text library group for replacement marks.
        /// </summary>
        /// <value>The name of text library group.</value>
        public virtual string TextLibraryGroupName
        {
            get { return m_TextLibraryGroupName; }
            set
            {
                m_TextLibraryGroupName = value;
                FireDynamicItemChanged(); // update UI
            }
        }

        internal IDynamicString ParentDynamicString
        {
            get { return m_ParentDynamicString; }
            set { m_ParentDynamicString = value; }
        }

        /// <summary>
        /// Gets the parent object of the dynamic item.
        /// </summary>
        /// <value>The parent.</value>
        protected virtual object Parent
        {
            get { return ParentDynamicString; }
        }
        #endregion

        #region IDynamicStringItem Members
        /// <summary>
        /// Gets or sets the index of the dynamic dataset.
        /// </summary>
        int IDynamicStringItem.DynamicIndex
        {
            get
            {
                return DynamicIndex;
            }
            set
            {
                DynamicIndex = value;
            }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        string IDynamicStringItem.Text
        {
            get { return Text; }
        }

        /// <summary>
        /// Gets or sets the index of the text dataset.
        /// </summary>
        int IDynamicStringItem.TextIndex
        {
            get
            {
                return TextIndex;
            }
            set
            {
                TextIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the dynamic dataset.
        /// </summary>
        object IDynamicStringItem.Value
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the data connection.
        /// </summary>
        /// <value>The data connection.</value>
        string IDynamicStringItem.DataConnection
        {
            get
            {
                return DataConnection;
            }
            set
            {
                DataConnection = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of text library group for replacement marks.
        /// </summary>
        /// <value>The name of text library group.</value>
        string IDynamicStringItem.TextLibraryGroupName
        {
            get
            {
                return TextLibraryGroupName;
            }
            set
            {
                TextLibraryGroupName = value;
            }
        }

        event DynamicStringEventHandler IDynamicStringItem.Changed
        {
            add { m_Changed += value; }
            remove { m_Changed -= value; }
        }

        #endregion

        #region IParentContainer Members
        /// <summary>
        /// Gets the parent.
        /// </summary>
        object IParentContainer.Parent
        {
            get { return Parent; }
        }

        #endregion

        #region IDisplayName Members
        /// <summary>
        /// Gets the display name.
        /// </summary>
        protected virtual string DisplayName
        {
            get
            {
                return String.Format(TextsCF.DynamicItem, DynamicIndex);
            }
        }

        string IDisplayName.DisplayName
        {
            get { return DisplayName; }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            if (m_Value != null)
            {
                return m_Value.ToString();
            }
                
            return String.Empty;
        }
        #endregion

        #region protected virtual FireDynamicItemChanged
        /// <summary>
        /// Fires the changed.
        /// </summary>
        protected virtual void FireDynamicItemChanged()
        {
            DynamicStringEventHandler handler = m_Changed;
            if (handler == null)
            {
                return;
            }
            handler(this, new DynamicStringEventArgs(this));
        }
        #endregion

        #region protected override Dispose
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.Value is IDisposable) ((IDisposable)this.Value).Dispose();

            base.Dispose(disposing);
        }
        #endregion
    }
}
