using System.Collections.Generic;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    internal sealed class PropertyIdentifier
    {
        #region Const

        /// <summary>전역 PropertyIdentifier 캐시의 초기 용량</summary>
        private const int DefaultCapacity = 50;

        #endregion

        #region Static Members

        /// <summary>발생하는 모든 <see cref="PropertyIdentifier"/>를 캐쉬해주는 기능. (Thread Specific 적용 안 함)</summary>
        private static readonly Dictionary<PropertyInfo, PropertyIdentifier> propertyIdentifierCache = new Dictionary<PropertyInfo, PropertyIdentifier>(DefaultCapacity);

        public static PropertyIdentifier GetIdentifier(PropertyInfo propertyInfo)
        {
            PropertyIdentifier identifier;
            if (!propertyIdentifierCache.TryGetValue(propertyInfo, out identifier))
            {
                identifier = new PropertyIdentifier(propertyInfo.DeclaringType, propertyInfo.Name);
                propertyIdentifierCache.Add(propertyInfo, identifier);
            }

            return identifier;
        }

        #endregion

        #region Fields

        /// <summary><see cref="PropertyIdentifier"/>의 Hash 값.</summary>
        private readonly int hashCode;

        /// <summary><see cref="PropertyIdentifier"/>의 <see cref="MultiLanguageProperty.Key2"/> (Type.FullName)값.</summary>
        private readonly string typeName;

        /// <summary><see cref="PropertyIdentifier"/>의 <see cref="MultiLanguageProperty.Key3"/> (PropertyName)값.</summary>
        private readonly string propertyName;

        #endregion

        #region Constructors

        /// <summary>
        /// 생성자. <paramref name="propertyName"/>과 <paramref name="typeName"/> 을 이용해서 <see cref="PropertyIdentifier"/>를 만들어낸다.
        /// </summary>
        /// <param name="typeName"><see cref="PropertyIdentifier"/>가 속한 <see cref="Type"/>의 FullName.</param>
        /// <param name="propertyName"><see cref="PropertyIdentifier"/>의 이름.</param>
        public PropertyIdentifier(string typeName, string propertyName)
        {
            this.typeName = typeName;
            this.propertyName = propertyName;
            hashCode = GenerateHashCode();
        }

        /// <summary>
        /// 생성자. <paramref name="propertyName"/>과 <paramref name="type"/> 을 이용해서 <see cref="PropertyIdentifier"/>를 만들어낸다.
        /// </summary>
        /// <param name="type"><see cref="PropertyIdentifier"/>가 속한 <see cref="Type"/>.</param>
        /// <param name="propertyName"><see cref="PropertyIdentifier"/>의 이름.</param>
        public PropertyIdentifier(System.Type type, string propertyName)
            : this(type.FullName, propertyName)
        {
        }

        #endregion

        #region Properties

        public string TypeName
        {
            get { return typeName; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hash Code를 생성한다.
        /// </summary>
        /// <returns>생성 된 Hash Code.</returns>
        private int GenerateHashCode()
        {
            return TypeName.GetHashCode() | PropertyName.GetHashCode();
        }

        public override int GetHashCode()
        {
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            return this.GetHashCode() == obj.GetHashCode();
        }

        #endregion
    }
}
