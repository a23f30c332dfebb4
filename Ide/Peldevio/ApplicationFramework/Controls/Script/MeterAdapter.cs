namespace Peldevio.ApplicationFramework.Controls.Script
{
   using System;
   using System.ComponentModel;
   using System.Windows;
   using Core.Api.DataSource;
   using Peldevio.ApplicationFramework.Controls.Controls;
   using Peldevio.ApplicationFramework.Interfaces;

   /// <summary>
   /// Provides access to the Dial and linear implementations of the Meter object to the programmer.
   /// </summary>
   public class MeterAdapter : RenderableAdapter, IMeterAdapter, IEventAdapter
   {
      /// <summary>
      /// An event raised when the value of an <see cref="Meter"/> changes.
      /// </summary>
      private EventHandler<ValueChangedEventArgs> valueChangedEvent;

      /// <summary>
      /// Sets the adapted <see cref="Meter"/>.
      /// </summary>
      public override object AdaptedObject
      {
         set
         {
            // The field is set before the base call so the element and the Meter refer to the same
            // object. A non-Meter value throws InvalidCastException here.
            m_FrameworkElement = (Meter)value;
            base.AdaptedObject = value;
         }
      }

      /// <summary>
      /// Gets the adapted <see cref="Meter"/>.
      /// </summary>
      private Meter MeterAdaptee
      {
         get
         {
            // This returns null if the adapted object is not a Meter. Value and ValueChanged then
            // throw NullReferenceException.
            return this.AdaptedObject as Meter;
         }
      }

      /// <summary>
      /// Gets or sets the value of the Meter
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public double Value
      {
         get
         {
             return this.MeterAdaptee.Value;
         }

         set
         {
             this.MeterAdaptee.Value = value;
         }
      }

      /// <summary>
      /// Event that is fired when the Value of a Meter is changed
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public event EventHandler<ValueChangedEventArgs> ValueChanged
      {
         add
         {
            // The Meter is subscribed only for the first script handler and unsubscribed after the
            // last one, so there is at most one hook per adapter.
            if (this.valueChangedEvent == null)
            {
                this.MeterAdaptee.ValueChanged += this.FireMeterValueChanged;
            }

            this.valueChangedEvent += value;
         }
         remove
         {
            this.valueChangedEvent -= value;
            if (this.valueChangedEvent == null)
            {
                this.MeterAdaptee.ValueChanged -= this.FireMeterValueChanged;
            }
         }
      }

      private void FireMeterValueChangedEvent(RoutedPropertyChangedEventArgs<object> e)
      {
         if (this.valueChangedEvent != null)
         {
            // Only NewValue is forwarded, and it is boxed as object. The old value from the routed
            // event is not passed to scripts.
            this.valueChangedEvent(this, new ValueChangedEventArgs(e.NewValue));
         }
      }

      
      private void FireMeterValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
      {
         this.FireMeterValueChangedEvent(e);
      }


      event EventHandler<ValueChangedEventArgs> IMeterAdapter.ValueChanged
      {
         add
         {
            this.ValueChanged += value;
         }

         remove
         {
            this.ValueChanged -= value;
         }
      }
   }
}
