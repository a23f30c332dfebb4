/*
 * Builds a fixed set of four global data items and five poll groups and registers them in the
 * collections inherited from GlobalController. The constructor runs a fixed sequence: the objects
 * are created first, then configured between BeginInit and EndInit on the controller's
 * ISupportInitialize, then data bindings are connected, and finally a resource manager is created
 * for this type. Each data item gets one sub-item that lists two data source names next to two
 * item names, and every item refers to its poll group by the string "PollGroup1".
 */
namespace Peldevio.ApplicationFramework.Generated
{
    using System;
    using System.ComponentModel;
    using Peldevio.ApplicationFramework.Common.Collections;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.MultiLanguage;
	using Peldevio.ApplicationFramework.Tools.OpcClient;
    using Peldevio.ApplicationFramework.Common.Designer;
    using Peldevio.ApplicationFramework.Interop.DataSource;
   
    /// <summary>
    /// Derives from GlobalController, whose GlobalDataItems and PollGroups collections receive
    /// every object built here; the public fields give typed access to the same instances.
    /// </summary>
    public class Tags : GlobalController
    {
        #region Objects
        #region GlobalDataItems
        /// <summary>
        /// Assigned only in InitializeObjectCreations, so these fields stay null until the
        /// constructor has run.
        /// </summary>
        public GlobalDataItem R0;
        public GlobalDataItem D0;
        public GlobalDataItem D1;
        public GlobalDataItem A0;
        #endregion

        #region PollGroups
        /// <summary>
        /// All five poll groups are created and registered, but the data items below pass only the
        /// name "PollGroup1".
        /// </summary>
        public PollGroup PollGroup1;
        public PollGroup PollGroup2;
        public PollGroup PollGroup3;
        public PollGroup PollGroup4;
        public PollGroup PollGroup5;
        #endregion

        #endregion
        
        /// <summary>
        /// Initializes a new instance of the Tags class 
        /// </summary>
        public Tags()
        {
            // Creates, configures and registers all items and poll groups. The order inside
            // InitializeComponent matters because InitializeObjects dereferences the fields that
            // InitializeObjectCreations assigns.
            InitializeComponent();
            ApplyLanguageInternal();            
        }

        #region Private Members
        
        /// <summary>
        /// Initializes the component by configuring its objects and databindings
        /// </summary>
        private void InitializeComponent()
        {
            InitializeObjectCreations();
            InitializeBeginInits();
            InitializeObjects();
            InitializeEndInits();
            ConnectDataBindings();
        }

        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {    
            base.Dispose(disposing);
        }
        #endregion
        
        #region Public Members

        
	    /// <summary>
        /// Connects the data bindings.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public override void ConnectDataBindings()
        {
            base.ConnectDataBindings();
        }        
        #endregion
        
        #region Private Members
        
        
        /// <summary>
        /// Initializes the instances of all the classes used as data types in the designer
        /// </summary>
        private void InitializeObjectCreations()
        {
            #region GlobalDataItems
            // Arguments are positional: the first string matches the field name, "Value Change"
            // and "PollGroup1" are passed as text, and the casts turn plain literals into the enum
            // and numeric types the constructor takes. The four items differ only in their name.
            R0 = new GlobalDataItem("R0", (BEDATATYPE)(2), (short)(1), (double)(0), (double)(1), (short)(0), false, "Value Change", (Core.Api.DataSource.AccessRights)(17), "PollGroup1", false, false, (BEDATATYPE)(0), ""
            , (short)(1), "", "");
            D0 = new GlobalDataItem("D0", (BEDATATYPE)(2), (short)(1), (double)(0), (double)(1), (short)(0), false, "Value Change", (Core.Api.DataSource.AccessRights)(17), "PollGroup1", false, false, (BEDATATYPE)(0), ""
            , (short)(1), "", "");
            D1 = new GlobalDataItem("D1", (BEDATATYPE)(2), (short)(1), (double)(0), (double)(1), (short)(0), false, "Value Change", (Core.Api.DataSource.AccessRights)(17), "PollGroup1", false, false, (BEDATATYPE)(0), ""
            , (short)(1), "", "");
            A0 = new GlobalDataItem("A0", (BEDATATYPE)(2), (short)(1), (double)(0), (double)(1), (short)(0), false, "Value Change", (Core.Api.DataSource.AccessRights)(17), "PollGroup1", false, false, (BEDATATYPE)(0), ""
            , (short)(1), "", "");
            #endregion

            #region PollGroups
            // Only constructed here; each poll group's interval, name and registration are set
            // later in InitializeObjects.
            PollGroup1 = new PollGroup();
            PollGroup2 = new PollGroup();
            PollGroup3 = new PollGroup();
            PollGroup4 = new PollGroup();
            PollGroup5 = new PollGroup();
            #endregion
        }
        
        /// <summary>
        /// Initializes this instance before deserialization of the instances of all the classes used as data types in the designer
        /// </summary>						
        private void InitializeBeginInits()
        {         
            ((ISupportInitialize)(this)).BeginInit();
        }
        
	    /// <summary>
        /// Initializes this instance after deserialization of the instances of all the classes used as data types in the designer
        /// </summary>								
        private void InitializeEndInits()
        {         
            ((ISupportInitialize)(this)).EndInit();
        }
        /// <summary>
        /// Runs between BeginInit and EndInit and relies on InitializeObjectCreations having run
        /// first, since otherwise every field it touches is null and the first GlobalDataSubItems
        /// access throws.
        /// </summary>
        private void InitializeObjects()
        {
            #region Set GlobalDataSubItems Values
            // Each sub-item receives null and 0, then two string arrays of equal length (data
            // source names, then item names), then true. For R0 these are Modbus_TCP and
            // Modbus_RTU next to DataItem1 and DataItem5.
            R0.GlobalDataSubItems.Add(new GlobalDataSubItem(null, 0, new string[] {
                        "Modbus_TCP",
                        "Modbus_RTU"}
            , new string[] {
                        "DataItem1",
                        "DataItem5"
            }
            , true));

            D0.GlobalDataSubItems.Add(new GlobalDataSubItem(null, 0, new string[] {
                        "Modbus_TCP",
                        "Modbus_RTU"}
            , new string[] {
                        "DataItem2",
                        "DataItem4"
            }
            , true));

            // D1 also uses DataItem1, which R0 uses too, but here it sits in the second position
            // of the item array rather than the first.
            D1.GlobalDataSubItems.Add(new GlobalDataSubItem(null, 0, new string[] {
                        "Modbus_TCP",
                        "Modbus_RTU"}
            , new string[] {
                        "DataItem3",
                        "DataItem1"
            }
            , true));

            A0.GlobalDataSubItems.Add(new GlobalDataSubItem(null, 0, new string[] {
                        "Modbus_TCP",
                        "Modbus_RTU"}
            , new string[] {
                        "DataItem4",
                        "DataItem6"
            }
            , true));

            #endregion
            // The sub-items are attached before the items are added to the controller's
            // collection, so each item is already complete when it is registered.
            GlobalDataItems.Add(this.R0);
            GlobalDataItems.Add(this.D0);
            GlobalDataItems.Add(this.D1);
            GlobalDataItems.Add(this.A0);
            #region Set PollGroups Values
            // Each poll group gets an interval of 500 and a designer name equal to its field name;
            // the name set here matches the string the data items pass.
            this.PollGroup1.Interval = ((int)(500));
            ((Peldevio.ApplicationFramework.Common.Designer.DesignerItemBase)(this.PollGroup1)).Name = "PollGroup1";
            this.PollGroup2.Interval = ((int)(500));
            ((Peldevio.ApplicationFramework.Common.Designer.DesignerItemBase)(this.PollGroup2)).Name = "PollGroup2";
            this.PollGroup3.Interval = ((int)(500));
            ((Peldevio.ApplicationFramework.Common.Designer.DesignerItemBase)(this.PollGroup3)).Name = "PollGroup3";
            this.PollGroup4.Interval = ((int)(500));
            ((Peldevio.ApplicationFramework.Common.Designer.DesignerItemBase)(this.PollGroup4)).Name = "PollGroup4";
            this.PollGroup5.Interval = ((int)(500));
            ((Peldevio.ApplicationFramework.Common.Designer.DesignerItemBase)(this.PollGroup5)).Name = "PollGroup5";
            #endregion
            // The poll groups are registered in the order they were created, so PollGroup1 comes
            // first.
            this.PollGroups.Add(this.PollGroup1);
            this.PollGroups.Add(this.PollGroup2);
            this.PollGroups.Add(this.PollGroup3);
            this.PollGroups.Add(this.PollGroup4);
            this.PollGroups.Add(this.PollGroup5);
            
        }
        #endregion
        
        #region language_switch support
        /// <summary>
        /// Applies the language internally
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        private void ApplyLanguageInternal() 
        {
            // create a new instance of MultiLanguageResourceManager passing the Type of this class to constructor.
            MultiLanguageResourceManager multiLanguageResourceManager = 
                new MultiLanguageResourceManager(typeof(Tags));
           
                
            
        }
        
        /// <summary>
        /// Applies the language for the language tokens defined on the widget.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected override void ApplyLanguage()
        {
            // Creates the resource manager for Tags again before the base class applies the
            // language.
            ApplyLanguageInternal();
            base.ApplyLanguage();
        }
        #endregion // language_switch support
    }
}
