namespace Peldevio.ApplicationFramework.Common.Graphics.Logic
{
   using System;
   using System.ComponentModel;
   using System.Drawing;

   #region Support Types
   using Core.Component.Api.ComponentModel;
   using Peldevio.ApplicationFramework.Common.TypeConverters;
   using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
   #endregion

   /// <summary>
   /// This class represents a brush object.  It represents color and gradient and
   /// texture fill properties.
   /// </summary>
   [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.BrushCFConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]

   [EditorBrowsable(EditorBrowsableState.Always)]
   public class BrushCF : IBrushCF, ICloneable, INotifyPropertyChanged
   {
      #region Player Serializable Parameters

      #region Public Const Fields

      /// <summary>
      /// A default string for non-populated BrushCF objects.
      /// </summary>
      public const string EmptyBrushString = ";;None";

      #endregion

      #endregion

      #region Private Data Members

      private Color m_StartColor;
      private Color m_EndColor;
      private FillDirection m_FillDirection;
      private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;

      #endregion Private Data Members

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="BrushCF"/> class.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public BrushCF()
      {
         m_StartColor = Color.Empty;
         m_EndColor = Color.Empty;
         m_FillDirection = FillDirection.LeftToRight;
         m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="BrushCF"/> class with the specified color.
      /// The class is intialized with StartColor and EndColor set to this color.
      /// </summary>
      /// <param name="color">The color to initialize the BrushCF object with.</param>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public BrushCF(Color color) : this()
      {
         m_StartColor = color;
         m_EndColor = color;
      }

      /// <summary>
      /// Converts a color object to a BrushCF object
      /// </summary>
      /// <param name="color">The input color that is converted</param>
      /// <returns>The result BrushCF object that has the color</returns>
      public static implicit operator BrushCF(Color color)
      {
         return new BrushCF(color);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="BrushCF"/> class.  Specifying the
      /// start color and end color, with no fill direction.
      /// </summary>
      /// <param name="startColor">The start color.</param>
      /// <param name="endColor">The end color.</param>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public BrushCF(Color startColor, Color endColor)
         : this(startColor, endColor, FillDirection.None)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="BrushCF"/> class.  Specifying the
      /// start color, end color and fill direction.
      /// </summary>
      /// <param name="startColor">The start color.</param>
      /// <param name="endColor">The end color.</param>
      /// <param name="fillDirection">The fill direction.</param>
      [EditorBrowsable(EditorBrowsableState.Always)]
      public BrushCF(Color startColor, Color endColor, FillDirection fillDirection)
         : this(startColor)
      {
         m_EndColor = endColor;
         m_FillDirection = fillDirection;

         // If the fill direction is diagonal in any way, flip the end color around.
         // This is how we match the client side versions of the UIBrushes
         if (fillDirection == FillDirection.DiagonalRight || fillDirection == FillDirection.DiagonalRightCenter)
         {
            if (fillDirection == FillDirection.DiagonalRight)
            {
               m_FillDirection = FillDirection.DiagonalLeft;
            }
            else if (fillDirection == FillDirection.DiagonalRightCenter)
            {
               m_FillDirection = FillDirection.DiagonalLeftCenter;
            }

            m_EndColor = startColor;
            m_StartColor = endColor;
         }
      }
      #endregion Constructors

      #region Properties

      /// <summary>
      /// This is an empty BrushCF object which is used in the class construct and comparison.
      /// </summary>
      public static readonly BrushCF Empty = new BrushCF();

      /// <summary>
      /// Gets a value indicating whether this is an "empty" brush that doesn't do anything.
      /// </summary>
      /// <value>Whether or not the brush is empty</value>
      public bool IsEmpty
      {
         get
         {
            return !(!m_StartColor.IsEmpty || !m_EndColor.IsEmpty);
         }
      }

      /// <summary>
      /// Gets or sets the start color.
      /// </summary>
      /// <value>The start color.</value>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public Color StartColor
      {
         get
         {
            return m_StartColor;
         }

         set
         {
            m_StartColor = value;
            m_NotifyPropertyChangedHelper.FirePropertyChanged("StartColor");
         }
      }

      /// <summary>
      /// Gets or sets the end color.
      /// </summary>
      /// <value>The end color.</value>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public Color EndColor
      {
         get
         {
            return m_EndColor;
         }

         set
         {
            m_EndColor = value;
            m_NotifyPropertyChangedHelper.FirePropertyChanged("EndColor");
         }
      }

      /// <summary>
      /// Gets or sets the fill direction.
      /// </summary>
      /// <value>The fill direction.</value>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public FillDirection FillDirection
      {
         get
         {
            return m_FillDirection;
         }

         set
         {
            m_FillDirection = value;
            m_NotifyPropertyChangedHelper.FirePropertyChanged("FillDirection");
         }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Creates a new object that is a copy of the current instance.
      /// </summary>
      /// <returns>
      /// A new object that is a copy of this instance.
      /// </returns>
      protected virtual object Clone()
      {
         return MemberwiseClone();
      }

      #region Overrides

      /// <summary>
      /// Determines whether the specified object is equal to this instance.
      /// </summary>
      /// <param name="obj">Another object to compare to. </param>
      /// <returns>
      /// <see langword="true"/> if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, <see langword="false"/>.
      /// </returns>
      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }
         if (GetType() != obj.GetType())
         {
            return false;
         }
         BrushCF comparer = (BrushCF)obj;
         return (StartColor.Equals(comparer.StartColor) &&
                 EndColor.Equals(comparer.EndColor) &&
                 FillDirection.Equals(comparer.FillDirection));
      }

      /// <summary>
      /// Returns a hash code for this instance.
      ///  </summary>
      /// <returns>
      /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
      /// </returns>
      public override int GetHashCode()
      {
         return StartColor.GetHashCode() ^ EndColor.GetHashCode() ^ FillDirection.GetHashCode();
      }

      /// <summary>
      /// Formats the BrushCF into string format.
      /// </summary>
      /// <returns>The result string representing the BrushCF</returns>
      public override string ToString()
      {
         return String.Format("{0};{1};{2}", StartColor, EndColor, FillDirection);
      }

      #endregion
      #endregion

      #region INotifyPropertyChanged Members

      event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
         add
         {
            m_NotifyPropertyChangedHelper.PropertyChanged += value;
         }
         remove
         {
            m_NotifyPropertyChangedHelper.PropertyChanged -= value;
         }
      }

      #endregion

      #region IBrushCF Members

      Color IBrushCF.StartColor
      {
         get
         {
            return StartColor;
         }
         set
         {
            StartColor = value;
         }
      }

      Color IBrushCF.EndColor
      {
         get
         {
            return EndColor;
         }
         set
         {
            EndColor = value;
         }
      }

      FillDirection IBrushCF.FillDirection
      {
         get
         {
            return FillDirection;
         }
         set
         {
            FillDirection = value;
         }
      }

      #endregion

      #region ICloneable Members

      object ICloneable.Clone()
      {
         return Clone();
      }

      #endregion
   }
}
