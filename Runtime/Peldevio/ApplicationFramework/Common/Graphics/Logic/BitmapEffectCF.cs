namespace Peldevio.ApplicationFramework.Common.Graphics.Logic
{
   using Peldevio.ApplicationFramework.Common.TypeConverters;
   using Peldevio.ApplicationFramework.Interfaces;
   using System;
   using Core.Component.Api.ComponentModel;

   /// <summary>
   /// This class represents all the effects that can be applied to a <see cref="IDrawableItem"/>.
   /// </summary>
   [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.BitmapEffectCFConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]

   public class BitmapEffectCF
   {
      #region Public Variables
      /// <summary>
      /// A default string for non-populated BitmapEffectCF objects.
      /// </summary>
      public const string EmptyBitmapEffectString = "0;0;None";

      /// <summary>
      /// An empty BitmapEffectCF object for use in constructing the class and comparison
      /// </summary>
      public static readonly BitmapEffectCF Empty = new BitmapEffectCF();
      #endregion

      #region Private Member Variables
      private int m_BevelWidth;
      private LightAngle m_BevelLightAngle;
      private int m_ShadowDepth;
      #endregion

      #region Constructors
      /// <summary>
      /// Constructs a default BitmapEffectCF object
      /// </summary>
      public BitmapEffectCF()
      {
         m_BevelLightAngle = LightAngle.None;
      }

      /// <summary>
      /// Constructs a BitmapEffectCF object with the specified parameters
      /// </summary>
      /// <param name="bevelWidth">The width of the bevels</param>
      /// <param name="shadowDepth">The depth of the shadow</param>
      /// <param name="lightAngle">The angle of the light</param>
      public BitmapEffectCF(int bevelWidth, int shadowDepth, LightAngle lightAngle)
      {
         m_BevelWidth = bevelWidth;
         m_ShadowDepth = shadowDepth;
         m_BevelLightAngle = lightAngle;
      }
      #endregion

      /// <summary>
      /// Gets or sets the width of the bevels of a <see cref="IDrawableItem"/>.
      /// </summary>
      [PeldevioDefaultValue(0)]
      public int BevelWidth
      {
         get { return m_BevelWidth; }
         set { m_BevelWidth = value; }
      }

      /// <summary>
      /// Gets or sets the LightAngle of the bevels of a <see cref="IDrawableItem"/>.
      /// </summary>
      [PeldevioDefaultValue(LightAngle.None)]
      public LightAngle BevelLightAngle
      {
         get { return m_BevelLightAngle; }
         set { m_BevelLightAngle = value; }
      }

      /// <summary>
      /// Gets or sets the depth of the shadow of a <see cref="IDrawableItem"/>.
      /// </summary>
      [PeldevioDefaultValue(0)]
      public int ShadowDepth
      {
         get { return m_ShadowDepth; }
         set { m_ShadowDepth = value; }
      }

      #region Public Methods
      /// <summary>
      /// Gets a value indicating whether the bitmap effects is empty(no visual effects).
      /// </summary>
      public bool IsEmpty
      {
         get
         {
            return BevelLightAngle == LightAngle.None &&
                   BevelWidth == 0 && 
                   ShadowDepth == 0;
         }
      }

      #region Overrides
      /// <summary>
      /// Indicates whether two bitmap effects are equal.
      /// </summary>
      /// <param name="obj">The other object to compare</param>
      /// <returns>Whether the objects are equal</returns>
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
         BitmapEffectCF comparer = (BitmapEffectCF)obj;
         return (BevelWidth.Equals(comparer.BevelWidth) && 
                 ShadowDepth.Equals(comparer.ShadowDepth) &&
                 BevelLightAngle.Equals(comparer.BevelLightAngle));
      }

      /// <summary>
      /// Returns a hash code.
      /// </summary>
      /// <returns>The hash code for the object</returns>
      public override int GetHashCode()
      {
         return ToString().GetHashCode();
      }

      /// <summary>
      /// Formats the BitmapEffect into string format.
      /// </summary>
      /// <returns>The result string representing the BitmapEffect</returns>
      public override string ToString()
      {
         return String.Format("{0};{1};{2}", BevelWidth, ShadowDepth, BevelLightAngle);
      }

      #endregion
      #endregion
   }
}
