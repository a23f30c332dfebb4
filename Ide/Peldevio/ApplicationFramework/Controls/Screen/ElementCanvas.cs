namespace Peldevio.ApplicationFramework.Controls.Screen
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.ComponentModel.Design;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Documents;

   using Peldevio.ApplicationFramework.Controls.Blink;
   using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
   using Peldevio.ApplicationFramework.Interfaces;

   using Service = Core.Api.Service.ServiceContainerCF;

   /// <summary> A peldevio element canvas. </summary>
   public class ElementCanvas : Canvas, ISupportInitialize, IServiceProvider, IDisposable
   {
      /// <summary>
      /// Set only by the public Dispose, after Dispose(true) has run, so a second Dispose call does
      /// nothing.
      /// </summary>
      private bool isDisposed;

      /// <summary> The service provider. </summary>
      private IServiceProvider serviceProvider;

      /// <summary> True while the service provider is a container built by this canvas. </summary>
      private bool ownsServiceProvider;

      /// <summary> The services. </summary>
      private readonly List<object> services;

      /// <summary> Initializes a new instance of the <see cref="ElementCanvas"/> class. </summary>
      public ElementCanvas()
      {
         // Hide the focus rectangle
         FocusVisualStyle = null;

         // Prevents keyboard focus on the canvas (e.g. hotkeys)
         Focusable = false;

         // Holds only services this canvas created itself; providers taken from a parent are never
         // added or disposed here.
         this.services = new List<object>();
      }

      /// <summary>
      /// Signals the object that initialization is complete.
      /// </summary>
      public override void EndInit()
      {
         // Base initialization runs first so the ClearValue calls below remove values it has just
         // applied.
         base.EndInit();

         // Clear SnapsToDevicePixels property because that influences the bitmap
         // rendering of framework elements. We use it only at design-time.
         ClearValue(UIElement.SnapsToDevicePixelsProperty);

         // Clear the properties so they can be inherited by the elements
         ClearValue(TextElement.FontFamilyProperty);
         // With the local values cleared, font family and size come from the canvas's ancestors
         // and flow on to its elements.
         ClearValue(TextElement.FontSizeProperty);
      }

      /// <summary> Gets the element collection. </summary>
      /// <value> The element collection. </value>
      protected PeldevioUIElementCollection ElementCollection { get; set; }

      /// <summary>
      /// If this element is a valid parent, this
      /// property contains the service container
      /// </summary>
      public IServiceProvider ServiceProvider
      {
         internal get
         {
            // If the property is not set and we are
            // not in the runtime we use our parent container
            if (!this.Runtime && this.serviceProvider == null)
            {
               // Outside runtime the provider comes from the parent and is cached; a parent
               // without one makes this getter throw.
               IServiceProvider sp = this.Parent.GetServiceProvider();
               if (sp == null)
               {
                  throw new System.ArgumentNullException("serviceProvider");
               }

               this.serviceProvider = sp;
            }

            // If it is not set in the runtime
            // create our own services
            if (this.Runtime && this.serviceProvider == null)
            {
               // Create a new service container
               this.SetupDesignerServices();
            }

            // Return the container
            return this.serviceProvider;
         }

         // A provider can be assigned once; assigning null is always allowed and clears it, after
         // which a new one may be set.
         set
         {
            // Check if a serviceprovider already assigned
            if (this.serviceProvider != null)
            {
               // An assigned service provider must not be replaced by another one
               if (value != null)
               {
                  throw new System.ArgumentException("serviceProvider");
               }
            }

            // Assign the container
            this.serviceProvider = value;
            this.ownsServiceProvider = false;
         }
      }

      /// <summary> Setup designer services. </summary>
      private void SetupDesignerServices()
      {
         // At runtime the canvas owns its services: they are listed in the services collection so
         // Dispose releases them along with the container.
         IServiceContainer serviceContainer = new ServiceContainer();

         var appearanceAdapterService = new AppearanceAdapterService();

         serviceContainer.AddService(typeof(IAppearanceAdapterService), appearanceAdapterService);

         // The blink service is given this canvas, so it must be released before or with the
         // canvas.
         var screenBlinkService = new ScreenBlinkService(this);

         serviceContainer.AddService(typeof(IScreenBlinkService), screenBlinkService);

         this.services.Add(screenBlinkService);
         this.services.Add(appearanceAdapterService);

         this.serviceProvider = serviceContainer;
         this.ownsServiceProvider = true;
      }

      /// <summary> Gets a value indicating whether the runtime. </summary>
      /// <value> True if runtime, false if not. </value>
      private bool Runtime
      {
         get
         {
            // With no tool manager registered the canvas counts as not at runtime, so the provider
            // is taken from the parent.
            var toolManager = Service.GetServiceSafe<Core.Api.Tools.IToolManager>();

            if (toolManager == null)
            {
               return false;
            }

            return toolManager.Runtime;
         }
      }

      /// <summary> Create the UI element collection. </summary>
      /// <param name="logicalParent"> The logical parent. </param>
      /// <returns> The new UI element collection. </returns>
      protected override UIElementCollection CreateUIElementCollection(FrameworkElement logicalParent)
      {
         // Kept so Dispose can reach the children; WPF calls this when building Children, so it
         // stays null until then.
         this.ElementCollection = new PeldevioUIElementCollection(this, logicalParent);
         return this.ElementCollection;
      }

      /// <summary> Gets the service. </summary>
      /// <param name="serviceType"> Type of the service. </param>
      /// <returns> The service. </returns>
      protected virtual object GetService(System.Type serviceType)
      {
         // Outside runtime this throws when neither a provider is set nor one is found on the
         // parent.
         return this.ServiceProvider.GetService(serviceType);
      }

      /// <summary> Gets the service. </summary>
      /// <param name="serviceType"> Type of the service. </param>
      /// <returns> The service. </returns>
      object IServiceProvider.GetService(System.Type serviceType)
      {
         return this.GetService(serviceType);
      }

      /// <summary> Releases all resources used by this object. </summary>
      public void Dispose()
      {
         this.Dispose(true);

         this.isDisposed = true;
      }

      /// <summary>
      /// Releases the unmanaged resources used by this canvas and optionally releases the
      /// managed resources.
      /// </summary>
      /// <param name="disposing">
      /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
      /// </param>
      protected virtual void Dispose(bool disposing)
      {
         // Disposing must be done only once!
         if (this.isDisposed)
         {
            return;
         }

         // If this is not called by using, but due to a finalize, we do not know a state.
         if (disposing)
         {
            // Children are disposed before the services they may still use during their own
            // Dispose.
            if (this.ElementCollection != null)
            {
               this.ElementCollection.Dispose();
            }

            foreach (object obj in this.services)
            {
               if (obj is System.IDisposable disposable)
               {
                  disposable.Dispose();
               }
            }

            this.services.Clear();

            // Only a container this canvas built is disposed; a provider assigned from outside or
            // taken from a parent is left alone.
            if (this.ownsServiceProvider && this.serviceProvider is ServiceContainer)
            {
               this.serviceProvider.DisposeDisposable();
            }
         }
      }
   }
}
