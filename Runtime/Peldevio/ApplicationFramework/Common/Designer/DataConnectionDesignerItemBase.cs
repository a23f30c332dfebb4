namespace Peldevio.ApplicationFramework.Common.Designer
{
   using System.ComponentModel;
   using Core.Api.Lifecycle;
   using Core.Component.Api.ComponentModel;
   using System.Windows.Forms;

   /// <summary>
   /// Provides a Base type for CF designer controls with the ability to automatically bind to a data source.
   /// </summary>
   public abstract class DataConnectionDesignerItemBase : ValueConnectionDesignerItemBase, ISupportInitialize, IStartup
   {
      private bool m_inInitialize;
      private string m_DataConnection;

      ///<summary>
      ///Gets or sets the data path for this instance containing the value for the <see cref="ValueConnectionDesignerItemBase.BindableValue"/> property.
      ///</summary>
      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
      public override string DataConnection
      {
         get { return m_DataConnection; }
         set
         {
            if (m_DataConnection != value)
            {
               if (!m_inInitialize)
               {
                  SetDataBinding(value);
               }
               m_DataConnection = value;
               FirePropertyChanged("DataConnection");
            }
         }
      }

      /// <summary>
      /// Gets the control's collection of bindings. </summary>
      [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
      public override ControlBindingsCollection DataBindings
      {
         get { return base.DataBindings; }
      }

      private void HandleStartup()
      {
         SetDataBinding( DataConnection );
      }

      private void SetDataBinding( string source )
      {
         SetBinding(source, BindableValuePropertyName);
      }

      private void SetInitializing()
      {
         m_inInitialize = true;
      }

      private void UnSetInitializing()
      {
         m_inInitialize = false;
      }

      private void Run()
      {
      }

      void ISupportInitialize.BeginInit()
      {
         SetInitializing();
      }

      void ISupportInitialize.EndInit()
      {
         UnSetInitializing();
      }

      void IStartup.Init()
      {
         HandleStartup();
      }

      void IStartup.Run()
      {
         Run();
      }
   }
}
