namespace Peldevio.ApplicationFramework.Common.Graphics.Logic
{
   using System;
   using System.Drawing;

   using Core.Component.Api.ComponentModel;
   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Common.TypeConverters;

   /// <summary>
   /// Represents The thickness of a frame around a rectangle.  Four Double values describe the 
   /// Left, Top, Right, and Bottom side of the rectangle, respectively.
   /// </summary>
   [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.ThicknessCFConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]

   public class ThicknessCF
   {
      #region Player Serializable Parameters

      #region Public Const Fields

      /// <summary>
      /// A default string for non-populated ThicknessCF objects.
      /// </summary>
      public const string EmptyThicknessString = "0;0;0;0";

      /// <summary>
      /// A blank ThicknessCF object that can be used in a compare operation.
      /// </summary>
      public static readonly ThicknessCF Empty = new ThicknessCF();
      #endregion

      #endregion

      #region Private Data Members

      private double m_Left;
      private double m_Top;
      private double m_Right;
      private double m_Bottom;

      #endregion Private Data Members

      #region Constructors

      /// <summary>
      /// Initialize a default ThicknessCF to default values.
      /// </summary>
      public ThicknessCF()
      {
         Left = 0.0;
         Top = 0.0;
         Right = 0.0;
         Bottom = 0.0;
      }

      /// <summary>
      /// Initialize a ThicknessCF to a specified value for all sides.
      /// </summary>
      /// <param name="thickness">The value to set all sides to.</param>
      public ThicknessCF(double thickness)
      {
         Left = thickness;
         Top = thickness;
         Right = thickness;
         Bottom = thickness;
      }

      /// <summary>
      /// Initialize a ThicknessCF to a specified value for all sides.
      /// </summary>
      /// <param name="left">The left value to set.</param>
      /// <param name="top">The top value to set.</param>
      /// <param name="right">The right value to set.</param>
      /// <param name="bottom">The bottom value to set.</param>
      public ThicknessCF(double left, double top, double right, double bottom)
      {
         Left = left;
         Top = top;
         Right = right;
         Bottom = bottom;
      }

      #endregion Constructors

      #region Properties

      /// <summary>
      /// Gets or sets the left side of the rectangle.
      /// </summary>
      /// <value>The value of the left side of the rectangle.</value>
      [PeldevioDefaultValue(0)]
      public double Left
      {
         get
         {
            return m_Left;
         }

         set
         {
            m_Left = value;
         }
      }

      /// <summary>
      /// Gets or sets the top side of the rectangle.
      /// </summary>
      /// <value>The value of the top side of the rectangle.</value>
      [PeldevioDefaultValue(0)]
      public double Top
      {
         get
         {
            return m_Top;
         }

         set
         {
            m_Top = value;
         }
      }

      /// <summary>
      /// Gets or sets the right side of the rectangle.
      /// </summary>
      /// <value>The value of the right side of the rectangle.</value>
      [PeldevioDefaultValue(0)]
      public double Right
      {
         get
         {
            return m_Right;
         }

         set
         {
            m_Right = value;
         }
      }

      /// <summary>
      /// Gets or sets the bottom side of the rectangle.
      /// </summary>
      /// <value>The value of the bottom side of the rectangle.</value>
      [PeldevioDefaultValue(0)]
      public double Bottom
      {
         get
         {
            return m_Bottom;
         }

         set
         {
            m_Bottom = value;
         }
      }

      /// <summary>
      /// Gets a value indicating whether the frame is empty.  Empty meaning there's nothing
      /// drawn because there is no width or height.
      /// </summary>
      /// <value>Whether the frame is empty.</value>
      public bool IsEmpty
      {
         get
         {
            return Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
         }
      }

      /// <summary>
      /// Gets a value indicating whether the Thickness is not a number (illegal result).
      /// </summary>
      /// <value>The value of whether the Thickness is not a number</value>
      public bool IsNaN
      {
         get
         {
            return double.IsNaN(Left) || double.IsNaN(Right) || double.IsNaN(Top) || double.IsNaN(Bottom);
         }
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// Compares two objects to whether they are the same.
      /// </summary>
      /// <param name="obj">The other object to compare.</param>
      /// <returns>True if the objects are equal, false if they aren't.</returns>
      public override bool Equals(object obj)
      {
         if (obj as ThicknessCF == null)
         {
            return false;
         }
         ThicknessCF comparer = (ThicknessCF)obj;
         return (this.Left.Equals(comparer.Left) &&
                 this.Top.Equals(comparer.Top) &&
                 this.Right.Equals(comparer.Right) &&
                 this.Bottom.Equals(comparer.Bottom));
      }

      /// <summary>
      /// Returns a hash code for the object.
      /// </summary>
      /// <returns>A hash code.</returns>
      public override int GetHashCode()
      {
         return this.ToString().GetHashCode();
      }

      /// <summary>
      /// Converts the ThicknessCF into a proper StringRepresentation.
      /// </summary>
      /// <returns>The converted string.</returns>
      public override string ToString()
      {
         return String.Format("{0};{1};{2};{3}", this.Left, this.Top, this.Right, this.Bottom);
      }
      #endregion
   }
}
