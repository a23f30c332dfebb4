namespace Peldevio.ApplicationFramework.Generated
{
    using System;
    using System.ComponentModel;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Common.Collections;
    using Peldevio.ApplicationFramework.Tools;
    using Peldevio.ApplicationFramework.Tools.MultiLanguage;

    /// <summary>
    /// Provides server-side functionality that enables multiple languages support for your project
    /// </summary>
    public class MultipleLanguages : MultiLanguageServer
    {
        /// <summary>
        /// Initializes a new instance of the MultipleLanguages class 
        /// </summary>
        public MultipleLanguages()
        {
            // Initialization, including the BeginInit/EndInit pair, finishes before the language
            // step runs, so that step works on a fully set-up instance.
            InitializeComponent();
            ApplyLanguageInternal();            
        }
        
        /// <summary>
        /// Initializes the component by configuring its objects and databindings
        /// </summary>
        private void InitializeComponent()
        {
            InitializeBeginInits();
            InitializeEndInits();
            ConnectDataBindings();
        }

       
        #region Protected Members
        
        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {    
            // Nothing is owned at this level, so disposal is left entirely to MultiLanguageServer.
            base.Dispose(disposing);
        }
        #endregion
        
        #region Public Members
        
	    /// <summary>
        /// Connects the data bindings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConnectDataBindings()
        {
            // This class adds no bindings of its own, so only the base bindings get connected.
            base.ConnectDataBindings();
        }        
        #endregion
        
        #region Private Members
        
        
        /// <summary>
        /// Initializes the instances of all the classes used as data types in the designer
        /// </summary>
        private void InitializeObjectCreations()
        {        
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
        /// Applies the language internally
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        private void ApplyLanguageInternal() 
        {
            // create a new instance of MultiLanguageResourceManager passing the Type of this class to constructor.
            MultiLanguageResourceManager multiLanguageResourceManager = 
                new MultiLanguageResourceManager(typeof(MultipleLanguages));
        }
        
        /// <summary>
        /// Applies the language for the language tokens defined on the widget.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        protected override void ApplyLanguage()
        {
            // The local language step runs before the base class applies the language tokens, the
            // same order the constructor uses.
            ApplyLanguageInternal();
            base.ApplyLanguage();
        }
        #endregion
    }
}
