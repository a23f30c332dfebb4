/*
 * Owns the designer's list of Led items, lets callers add and remove them by index range, and
 * resets every LED to zero when component initialization ends. The list is an owned collection
 * tied to this manager, and its change events go to OnListChanged.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.Instantiation;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
   [DesignerRuntimeInstantiation(true, true, "Leds", null)]
   [DesignerMetadata(typeof(System.ComponentModel.Component), typeof(LedManager), AllowMultiple = false, Deletable = true, AlwaysHidden = true, LoadOnStartup = false, Scriptable = false)]
   [DesignerPresentation("Functions", "LedManagerFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Led_32x32.png")]
   [NotRenamable]
   [CustomTypeCodeDomSerializerOptions(true)]
   [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Leds.LedRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
   public class LedManager : DesignerItemBase, ILedManager, ISupportInitialize
   {
      private Leds leds;
      private IContainer components;

      /// <summary>
      /// Constructor
      /// </summary>
      public LedManager()
      {
         this.InitializeComponent();

         // The manager is passed as the owner of the list.
         leds = new Leds(this);

         leds.ListChanged += new ListChangedEventHandler(this.OnListChanged);
      }

      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
      public Leds Leds
      {
         get
         {
            return leds;
         }

         set
         {
            if (leds == value)
            {
               return;
            }

            leds = value;
         }
      }

      /// <summary>
      /// Any component is accepted as a sub-item.
      /// </summary>
      protected override bool IsSubItemValid(IComponent component)
      {
         return true;
      }

      public void CreateLeds(int numberOfLeds)
      {
         AddLeds(0, numberOfLeds);
      }

      public void AddLeds(int firstLed, int numberOfLeds)
      {
         // Indexes run from firstLed up to firstLed plus numberOfLeds minus one; for example,
         // AddLeds(4, 3) adds Led(4), Led(5) and Led(6).
         for (int i = firstLed; i < numberOfLeds + firstLed; i++)
         {
            Leds.Add(new Led(i));
         }
      }

      public void RemoveLeds(int numberOfLedsToRemove)
      {
         // The start position is computed once and reused because each removal shifts later items
         // down; for example, with 8 LEDs, removing 3 removes at position 5 three times, dropping
         // the last three.
         int ledIndex = Leds.Count - numberOfLedsToRemove;

         for (int i = 1; i <= numberOfLedsToRemove; i++)
         {
            Leds.RemoveAt(ledIndex);
         }
      }

      protected virtual void ResetLeds()
      {
         foreach (var led in Leds)
         {
            led.Reset();
         }
      }

      #region ISupportInitialize Members

      void ISupportInitialize.BeginInit()
      {
      }

      void ISupportInitialize.EndInit()
      {
         // Resets every LED once initialization ends, so each one starts at value zero.
         ResetLeds();
      }

      #endregion

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }

         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
      }

      #endregion
   }
}

namespace Peldevio.ApplicationFramework.Tools.Leds
{
   /// <summary>
   /// A Led list whose owner is the component passed to the constructor.
   /// </summary>
   public class Leds : Peldevio.ApplicationFramework.Common.Collections.OwnedList<Led>
   {
      public Leds(IComponent owner)
        : base(owner)
      {
      }
   }
}
