using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Genel ekran döndürme yardımcı sınıfı.
    /// </summary>
    public class ScreenRotation : IScreenRotation
    {
        #region Static fields

        private static readonly IList<int> angles;
        private static readonly List<string> validAngleTexts;

        #endregion

        #region Static Constructor

        static ScreenRotation()
        {
            angles = new List<int>(new[] { 0, 90, 180, 270 });

            validAngleTexts = new List<string>();
            for (var i = 0; i < angles.Count; i++)
                validAngleTexts.Add(angles[i].ToString());
        }

        #endregion

        #region Fields

        /// <summary>
        /// Dereceyi belirtir.
        /// </summary>
        private readonly int angle;

        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="ScreenRotation"/>'ı <see cref="angle"/> değerine göre ayarlar.
        /// </summary>
        /// <param name="angle">Ekranın olması istendiği pozisyondaki derece.</param>
        public ScreenRotation(int angle)
        {
            this.angle = angle;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Ekranın olması istendiği pozisyondaki derece.
        /// </summary>
        protected virtual int Angle
        {
            get { return angle; }
        }

        /// <summary>
        /// <see cref="ScreenRotation.Angle"/>'nin listedeki sırasını belirtir. Eski model donanımları destekliyor.
        /// </summary>
        protected virtual int Index
        {
            get { return AngleToIndex(Angle); }
        }

        /// <summary>
        /// Derecenin 0 ya da 180 olduğunu belirtir.
        /// </summary>
        protected virtual bool IsLandscape
        {
            get { return Angle == 0 || Angle == 180; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// <see cref="angle"/>'ın geçerli olup olmadığını kontrol eder.
        /// </summary>
        /// <param name="angle">Kontrol edilecek derece.</param>
        /// <returns>Geçerli ise true, değilse false.</returns>
        public static bool IsValidAngle(int angle)
        {
            return angles.Contains(angle);
        }

        /// <summary>
        /// <paramref name="index"/>'in geçerli olup olmadığını kontrol eder.
        /// </summary>
        /// <param name="index"><see cref="angles"/> listesindeki index.</param>
        /// <returns>Geçerli ise true, değilse false.</returns>
        public static bool IsValidIndex(int index)
        {
            return index >= 0 && index < angles.Count;
        }

        /// <summary>
        /// Yardımcı metot.
        /// <see cref="angles"/> listesindeki sıradaki açıyı verir.
        /// Eski model donanımları desteklemek için.
        /// </summary>
        /// <param name="index"><see cref="angles"/> listesindeki index.</param>
        /// <returns><see cref="angles"/> listesindeki sıradaki açı.</returns>
        public static int IndexToAngle(int index)
        {
            return !IsValidIndex(index) ? -1 : angles[index];
        }

        /// <summary>
        /// Yardımcı metot.
        /// Açının <see cref="angles"/> listesindeki yerini verir.
        /// Eski model donanımları desteklemek için.
        /// </summary>
        /// <param name="angle">Sırası istenen açı.</param>
        /// <returns><see cref="angles"/> listesindeki sırası.</returns>
        public static int AngleToIndex(int angle)
        {
            return !IsValidAngle(angle) ? -1 : angles.IndexOf(angle);
        }

        /// <summary>
        /// Tüm derecelerin string hallerini içeren liste.
        /// </summary>
        public static IList<string> ValidAngleTexts
        {
            get { return validAngleTexts; }
        }

        #region Operators

        /// <summary>
        /// İki <see cref="ScreenRotation"/>ın eşitliğini kontrol eder.
        /// </summary>
        /// <param name="first">Kontrol edilecek ilk ekran.</param>
        /// <param name="second">Kontrol edilecek ikinci ekan.</param>
        /// <returns>Eşit ise true, değilse false.</returns>
        public static bool operator ==(ScreenRotation first, ScreenRotation second)
        {
            if (ReferenceEquals(first, second))
                return true;

            if ((object)first == null || (object)second == null)
                return false;

            return first.Angle == second.Angle;
        }

        /// <summary>
        /// İki <see cref="ScreenRotation"/>ın eşitsizliğini kontrol eder.
        /// </summary>
        /// <param name="first">Kontrol edilecek ilk ekran.</param>
        /// <param name="second">Kontrol edilecek ikinci ekran.</param>
        /// <returns>Eşit değil ise true, eşitse false.</returns>
        public static bool operator !=(ScreenRotation first, ScreenRotation second)
        {
            return !(first == second);
        }

        public override bool Equals(object obj)
        {
            return obj as ScreenRotation == this;
        }

        public override int GetHashCode()
        {
            return Angle;
        }

        #endregion

        public override string ToString()
        {
            return $"{Angle}";
        }

        #region IScreenRotation

        int IScreenRotation.Angle => Angle;
        int IScreenRotation.Index => Index;
        bool IScreenRotation.IsLandscape => IsLandscape;

        #endregion

        #endregion
    }
}
