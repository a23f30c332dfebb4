/*
 * Design-time component that holds the expression list and links itself to the expressions
 * service. Construction builds the component container, raises Created and calls OnCreated. When
 * the service container yields an IExpressionsService, it then sets that service's
 * ExpressionManager to this instance, and Dispose clears that link again. The list is created on
 * first access, and every change to it is reported as a property change of Expressions.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Mappings;
using global::Peldevio.ApplicationFramework.Attributes;
using global::Peldevio.ApplicationFramework.Common.Collections;
using global::Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Expressions
{
    /// <summary>
    /// Represents the Expression Manager Service.
    /// </summary>
    [NotRenamable]
    [PeldevioDesignerSerializer("Peldevio.ApplicationFramework.Tools.Expressions.ExpressionTypeCodeDomSerializer, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "System.ComponentModel.Design.Serialization.TypeCodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Expressions.ExpressionsRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerRuntimeInstantiation(true,true, "Expressions")]
    [DesignerPresentation("Functions",
        "ExpressionsFunctionDisplayName",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/Expressions_32x32.png")]
    [DesignerMetadata(typeof(System.ComponentModel.Component), typeof(ExpressionManager), AllowMultiple = false, Deletable = false, LoadOnStartup = true, AlwaysHidden = true, Scriptable = false)]
    public class ExpressionManager : DesignerItemBase, IExpressionManager
    {
       /// <summary>
        /// Occurs when the object is created.
        /// </summary>
        [PeldevioMappedCFEvent("Created")]
        public event EventHandler Created;

        /// <summary>
        /// Cached service; null until it is first found, and reset to null on dispose.
        /// </summary>
        private IExpressionsService expressionsService;
        /// <summary>
        /// Created lazily by Expressions, which also hooks its ListChanged event.
        /// </summary>
        private IExtendedBindingList<IExpression> expressions;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpressionManager"/> class.
        /// </summary>
        public ExpressionManager()
        {
            InitializeComponent();

            FireCreated();
            // OnCreated runs inside this base constructor, so an override runs before the body of
            // any derived constructor.
            OnCreated();

            // Without a registered service nothing is linked, and later reads of
            // ExpressionsService retry the lookup.
            if(ExpressionsService != null)
                ExpressionsService.ExpressionManager = this;
        }

        /// <summary>
        /// Gets the expressions list.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioBrowsable(false)]
        [ForceProjectSerialization]
        public IExtendedBindingList<IExpression> Expressions
        {
            get 
            {
                if (expressions == null)
                {
                    expressions = new ExtendedBindingList<IExpression>();
                    // Subscribed only when the list is created, so the handler is never attached
                    // twice.
                    expressions.ListChanged += new ListChangedEventHandler(OnExpressionsListChanged);
                }
                return expressions; 
            }
        }

        private void OnExpressionsListChanged(object sender, ListChangedEventArgs e)
        {
            // Every kind of list change, item changes included, is reported as the same
            // notification.
            FirePropertyChanged("Expressions");
        }

        private IExpressionsService ExpressionsService
        {
            get
            {
                if (expressionsService == null)
                {
                    // A null result is not cached, so GetServiceSafe is called again on each
                    // access until it returns a service.
                    expressionsService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IExpressionsService>();
                }

                return expressionsService;
            }
        }

        /// <summary>
        /// Called when the object is being created.
        /// </summary>
        protected virtual void OnCreated()
        {
        }

        private void FireCreated()
        {
            if (Created != null)
            {
                // Raised with a null sender and empty arguments.
                Created(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the object gets disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Reading Expressions here creates the list if it never existed, so the
                // unsubscription always has a target.
                this.Expressions.ListChanged -= new ListChangedEventHandler(OnExpressionsListChanged);
            }

            if (disposing)
            {
                expressions = null;
                // When expressionsService is already null, this getter runs a fresh lookup just to
                // clear the service's back-reference.
                if (ExpressionsService != null)
                    ExpressionsService.ExpressionManager = null;

                expressionsService = null;
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Interface access goes through the lazy property, so it never returns null either.
        /// </summary>
        IExtendedBindingList<IExpression> IExpressionManager.Expressions
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Expressions;
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
