namespace Peldevio.ApplicationFramework.Controls.Script
{
   using System;
   using System.ComponentModel;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Controls.Primitives;
   using Peldevio.ApplicationFramework.Interfaces;

   /// <summary>
   /// Provides access to a Selector Control to the programmer.
   /// </summary>
   public class SelectorAdapter : ColorElementAdapter, ISelectorAdapter
   {
      private Selector selector;

      /// <summary>
      /// An event triggered when the selected index of the list has changed
      /// </summary>
      private EventHandler selectionChangedEvent;

      #region Properties
      /// <summary>
      /// Gets the name of the adapted object
      /// </summary>
      public override string Name
      {
         get { return this.selector.Name; }
      }

      /// <summary>
      /// Gets or sets the wrapped Peldevio Control.
      /// </summary>
      public override object AdaptedObject
      {
         get
         {
            return base.AdaptedObject;
         }

         set
         {
            // A value that is not a Selector throws InvalidCastException here, before the base
            // adapter is updated. A null value passes the cast and then throws on the subscription
            // line.
            this.selector = (Selector)value;
            base.AdaptedObject = value;
            // Each assignment adds another subscription, and the previous selector is never
            // unhooked. Setting the same selector twice raises SelectionChanged twice per change.
            this.selector.SelectionChanged += this.FireSelectionChanged;
         }
      }
      #endregion Properties


      #region Public Properties
      /// <summary>
      /// Gets an array of objects that represents the range of entries for the List.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public ItemCollection Items
      {
         get { return this.selector.Items; }
      }

      /// <summary>
      /// Gets or sets the selected index of the List.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public int SelectedIndex
      {
         get { return this.selector.SelectedIndex; }
         set { this.selector.SelectedIndex = value; }
      }

      /// <summary>
      /// Gets or sets the selected item of the List.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public object SelectedItem
      {
         get { return this.selector.SelectedItem; }
         set { this.selector.SelectedItem = value; }
      }
      #endregion Public Properties


      #region Events

      /// <summary>
      /// The interface event and the public event share one handler list.
      /// </summary>
      event EventHandler ISelectorAdapter.SelectionChanged
      {
         add
         {
            this.selectionChangedEvent += value;
         }

         remove
         {
            this.selectionChangedEvent -= value;
         }
      }

      /// <summary>
      /// Occurs when the selection of the List has changed
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public event EventHandler SelectionChanged
      {
         add
         {
            this.selectionChangedEvent += value;
         }

         remove
         {
            this.selectionChangedEvent -= value;
         }
      }
      #endregion

      #region Protected Methods
      /// <summary>
      /// Raises the SelectionChanged event
      /// </summary>
      protected virtual void FireSelectionChanged()
      {
         if (this.selectionChangedEvent != null)
         {
            this.selectionChangedEvent(this, EventArgs.Empty);
         }
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// The RoutedEventArgs from the Selector are dropped, so scripts receive EventArgs.Empty and
      /// must read SelectedIndex or SelectedItem themselves.
      /// </summary>
      private void FireSelectionChanged(object sender, RoutedEventArgs e)
      {
         this.FireSelectionChanged();
      }
      #endregion
   }
}
