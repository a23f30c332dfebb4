/*
 * Holds the key panel settings (trigger delay, repeat time, cursor width and color, and the
 * characters allowed in the C1 to C4 fields) as a hidden designer root component, and raises a
 * property-changed notification whenever one of them takes a new value. The
 * IKeyPanelConfigRootComponent members forward to the public virtual properties, so callers going
 * through the interface get the same equality check and notification. Startup and stop hooks reach
 * protected virtual methods through explicit IStartup and IStoppable members, so subclasses can
 * override each step.
 */
using Core.Api.Lifecycle;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using log4net;
using System.Drawing;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.KeyPanel
{
   /// <summary>
   /// The attributes mark the type as a single, hidden, deletable, non-scriptable designer item
   /// that is not loaded on startup, with its root designer named by type string and runtime
   /// instantiation enabled.
   /// </summary>
   [DesignerMetadata(typeof(System.ComponentModel.Component), typeof(KeyPanelConfigRootComponent),
       AllowMultiple = false, Deletable = true, AlwaysHidden=true, LoadOnStartup = false, Scriptable = false)]
   [DesignerPresentation("Functions", null, null, null, null, null)]  
   [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.KeyPanel.KeyPanelConfigRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
   [CustomTypeCodeDomSerializerOptions(true)]
   [EditorBrowsable(EditorBrowsableState.Never)]
   [DesignerRuntimeInstantiation(true, true, "KeyPanelConfigRootComponent", null)]
   public class KeyPanelConfigRootComponent : DesignerItemBase, IKeyPanelConfigRootComponent, IStartup, IStoppable
   {
      private static readonly ILog LOG = LogManager.GetLogger(typeof(KeyPanelConfigRootComponent));

      private int keyDelayTimeout;
      private int keyRepeatTime;
      private int runtimeCursorWidth;
      private Color runtimeCursorColor;
      private string specialCharactersC1C4;

      public KeyPanelConfigRootComponent()
         : base()
      {

         // These defaults stay in effect until a setter replaces them.
         keyRepeatTime = 150;

         keyDelayTimeout = 1000;

         runtimeCursorWidth = 2;

         runtimeCursorColor = Color.Blue;

         // This is a verbatim literal, so each backslash stays as written and the doubled quote
         // becomes one quote character in the value.
         specialCharactersC1C4 = @"A-Za-z0-9&<>\""/\-_:'\.\]\[";
      }

      /// <summary>
      /// Key Panel Trigger Timeout
      /// </summary>
      public virtual int KeyDelayTimeout
      {
         get
         {
            return keyDelayTimeout;
         }
         set
         {
            // Assigning the current value returns early, so no change notification fires for a
            // no-op assignment; the same guard appears in every setter below.
            if (value == keyDelayTimeout)
            {
               return;
            }
            keyDelayTimeout = value;
            FirePropertyChanged("KeyDelayTimeout");
         }
      }
      /// <summary>
      /// Key Panel Repeat Time
      /// </summary>
      public virtual int KeyRepeatTime
      {
         get
         {
            return keyRepeatTime;
         }
         set
         {
            if (value == keyRepeatTime)
            {
               return;
            }
            keyRepeatTime = value;
            FirePropertyChanged("KeyRepeatTime");
         }
      }
      /// <summary>
      /// RuntimeCursorWidth setting
      /// </summary>
      public virtual int RuntimeCursorWidth
      {
         get
         {
            return runtimeCursorWidth;
         }
         set
         {
            if (value == runtimeCursorWidth)
            {
               return;
            }
            runtimeCursorWidth = value;
            FirePropertyChanged("RuntimeCursorWidth");
         }
      }
      /// <summary>
      /// RuntimeCursorColor setting
      /// </summary>
      public virtual Color RuntimeCursorColor
      {
         get
         {
            return runtimeCursorColor;
         }
         set
         {
            // System.Drawing.Color equality also compares whether a color is named, so assigning
            // an ARGB-built blue over Color.Blue counts as a change and raises the event.
            if (value == runtimeCursorColor)
            {
               return;
            }
            runtimeCursorColor = value;
            FirePropertyChanged("RuntimeCursorColor");
         }
      }
      /// <summary>
      /// Allowed A character in C1 to C4 field.
      /// </summary>
      public virtual string SpecialCharactersC1C4
      {
         get
         {
            return specialCharactersC1C4;
         }
         set
         {
            // String equality here is by value, so assigning an equal string is ignored, and
            // assigning null while the field is already null is ignored too.
            if (value == specialCharactersC1C4)
            {
               return;
            }
            specialCharactersC1C4 = value;
            FirePropertyChanged("SpecialCharactersC1C4");
         }
      }

      /// <summary>
      /// Interface members call the virtual properties rather than the fields, so overrides and
      /// change notification apply on this path as well.
      /// </summary>
      int IKeyPanelConfigRootComponent.KeyDelayTimeout
      {
         get
         {
            return KeyDelayTimeout;
         }
         set
         {
            KeyDelayTimeout = value;
         }
      }

      int IKeyPanelConfigRootComponent.KeyRepeatTime
      {
         get
         {
            return KeyRepeatTime;
         }
         set
         {
            KeyRepeatTime = value;
         }
      }

      int IKeyPanelConfigRootComponent.RuntimeCursorWidth
      {
         get
         {
            return RuntimeCursorWidth;
         }
         set
         {
            RuntimeCursorWidth = value;
         }
      }

      Color IKeyPanelConfigRootComponent.RuntimeCursorColor
      {
         get
         {
            return RuntimeCursorColor;
         }
         set
         {
            RuntimeCursorColor = value;
         }
      }

      string IKeyPanelConfigRootComponent.SpecialCharactersC1C4
      {
         get
         {
            return SpecialCharactersC1C4;
         }
         set
         {
            SpecialCharactersC1C4 = value;
         }
      }

      protected virtual void Init()
      {
      }

      protected virtual void Run()
      {
         // Run returns at once when the application reports CE simulation mode.
         if (PeldevioApplication.IsInCESimulationMode)
         {
            return;
         }
      }

      protected virtual void Stop()
      {
      }

      /// <summary>
      /// The explicit lifecycle members only delegate, keeping Init, Run and Stop off the public
      /// surface while letting subclasses override them.
      /// </summary>
      void IStartup.Init()
      {
         Init();
      }

      void IStartup.Run()
      {
         Run();
      }

      void IStoppable.Stop()
      {
         Stop();
      }
   }
}
