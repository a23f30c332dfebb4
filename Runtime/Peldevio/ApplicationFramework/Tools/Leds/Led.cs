/*
 * Represents one LED as a designer item whose Value packs a color code in the low four bits and a
 * frequency code in the next four bits, and pushes each new Value to the LED device obtained from
 * the service container. The color and frequency properties decode Value, and their setters
 * re-encode through SetLedProperties while keeping the other half unchanged. Reset writes zero,
 * and it also runs whenever the object is disposed or finalized.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Devices.Api.LED;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
   [NotRenamable]
   public class Led : ValueConnectionDesignerItemBase, ILed
   {
      /// <summary>
      /// The LED's position, passed to the device as a ushort on every write.
      /// </summary>
      private int ledIndex;
      private IContainer components;
      private readonly ILedDevice ledDevice;

      /// <summary>
      /// Resolves the device from the service container, stores it through the injecting
      /// constructor, then creates the components container; Led(int) runs this before storing its
      /// index.
      /// </summary>
      private Led()
         : this(ServiceContainerCF.GetService<ILedDevice>())
      {
         this.InitializeComponent();
      }

      private Led(ILedDevice ledDevice)
      {
         this.ledDevice = ledDevice;
      }

      public Led(int index)
        : this()
      {
         ledIndex = index;
      }

      ~Led()
      {
         // Passing false skips disposing components, but Reset still runs and writes zero to the
         // device.
         Dispose(false);
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }

         // Reset runs before base.Dispose on both paths, so the device receives an all-zero value
         // before the base class tears down.
         Reset();

         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
      }

      public override object Value
      {
         get
         {
            return base.Value;
         }

         // The base value is stored before the device call, so the LedColor read inside
         // SaveAndSetProperties decodes the new value.
         set
         {
            base.Value = value;
            SaveAndSetProperties(value);
         }
      }

      [Action(ActionName = "Set Led",
              EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.LedActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
              Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Led.png",
              KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.No,
              Name = "SetLed",
              HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.No)]
      public void SetLedProperties(int color, int frequency)
      {
         // Frequency takes the high nibble and color the low one; for example, color 2 and
         // frequency 3 give 50, which decodes to Red and L3.
         Value = ((16 * frequency) + color);
      }

      [EditorBrowsable(EditorBrowsableState.Always)]
      public void SetLedProperties(LedColor color, LedFrequency frequency)
      {
         SetLedProperties((int)color, (int)frequency);
      }

      public void Reset()
      {
         SetLedProperties(0, 0);
      }

      [PeldevioBrowsable(false)]
      public int Index
      {
         get
         {
            return ledIndex;
         }

         set
         {
            ledIndex = value;
         }
      }

      /// <summary>
      /// Any conversion failure, such as a value outside the Int16 range, yields -1, which both
      /// getters treat like zero.
      /// </summary>
      private int GetInt16Value(object value)
      {
         try
         {
            return Convert.ToInt16(value);
         }
         catch (Exception)
         {
         }

         return -1;
      }

      private void SaveAndSetProperties(object ledValue)
      {
         // Only the index and the color decoded from the current Value are passed to the device.
         ledDevice.SetLed((ushort)Index, (ushort)LedColor);
      }

      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden),
      EditorBrowsable(EditorBrowsableState.Always),
      PeldevioBrowsable(false)]
      public virtual LedColor LedColor
      {
         get
         {
            int i = GetInt16Value(Value);

            // Zero or a failed conversion reads as Off.
            if (i <= 0)
            {
               return LedColor.Off;
            }

            // The low four bits select the color; codes other than 1 to 3 read as Off.
            switch ((i & 0x0f))
            {
               case 1:
                  return LedColor.Green;
               case 2:
                  return LedColor.Red;
               case 3:
                  return LedColor.Yellow;
               default:
                  return LedColor.Off;
            }
         }

         set
         {
            // The current frequency is re-read so that changing the color leaves the frequency
            // unchanged.
            SetLedProperties((int)value, (int)LedFrequency);
         }
      }
      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden),
      EditorBrowsable(EditorBrowsableState.Always),
      PeldevioBrowsable(false)]
      public virtual LedFrequency LedFrequency
      {
         get
         {
            int i = GetInt16Value(Value);

            if (i <= 0)
            {
               // A value of zero or below reads as L4, so after Reset the frequency reports L4
               // rather than Off.
               return LedFrequency.L4;
            }

            // Shifting by four and masking isolates the frequency nibble; for example, 50 gives 3,
            // which reads as L3.
            switch (((i >> 4) & 0x0f))
            {
               case 1:
                  return LedFrequency.L1;
               case 2:
                  return LedFrequency.L2;
               case 3:
                  return LedFrequency.L3;
               case 4:
                  return LedFrequency.L4;
               case 5:
                  return LedFrequency.L5;
               case 6:
                  return LedFrequency.L6;
               // Frequency codes 0 and 7 to 15 read as Off.
               default:
                  return LedFrequency.Off;
            }
         }

         set
         {
            // The current color is re-read so that changing the frequency leaves the color
            // unchanged.
            SetLedProperties((int)LedColor, (int)value);
         }
      }

      /// <summary>
      /// The ILed members forward to the base or virtual properties, so the interface path behaves
      /// the same as direct access.
      /// </summary>
      string ILed.Name
      {
         get
         {
            return base.Name;
         }

         set
         {
            base.Name = value;
         }
      }

      string ILed.DataConnection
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

      LedColor ILed.LedColor
      {
         get
         {
            return LedColor;
         }

         set
         {
            LedColor = value;
         }
      }

      LedFrequency ILed.LedFrequency
      {
         get
         {
            return LedFrequency;
         }

         set
         {
            LedFrequency = value;
         }
      }
   }
}
