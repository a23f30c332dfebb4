using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
  /// <summary>
  /// Die Klasse repräsentiert ein Mapping der Namen verwendeten Namespaces in
  /// die von OpcUaServer verwendeten Indizes. 
  /// </summary>
  public class OpcUaNamespaceInfo : IOpcUaNamespaceInfo, IComparable
  {
    #region Public Members

    /// <summary>
    /// Prefix für einen Namespace.
    /// </summary>
    public const string Prefix = "NS";

    #endregion

    #region Private Members

    string _name;
    string _uri;

    #endregion

    #region Construction

    /// <summary>
    /// Erstellt ein leeres Mapping.
    /// </summary>
    public OpcUaNamespaceInfo()
      : this(string.Empty, string.Empty)
    {
    }

    /// <summary>
    /// Erstellt ein Mapping mit dem index als Name des Namespaces.
    /// </summary>
    /// <param name="index">Setzt den Name des Namespaces auf Prefix + index.</param>
    public OpcUaNamespaceInfo(int index)
      : this(Prefix + index.ToString(), string.Empty)
    {
    }

    /// <summary>
    /// Erstellt ein Mapping für einen Namespace mit dem angegebenen Name und Uri.
    /// </summary>
    /// <param name="name">Name des Namespace</param>
    /// <param name="uri">Uri des Namespace.</param>
    public OpcUaNamespaceInfo(string name, string uri)
    {
      this.Name = name;
      this.Uri = uri;
    }

    #endregion

    #region Properties

    /// <inheritdoc/>
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    /// <inheritdoc/>
    public string Uri
    {
      get { return _uri; }
      set { _uri = value; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Liefert einen repräsentativen String für das aktuelle Objekt.
    /// </summary>
    public override string ToString()
    {
      return this.Name;
    }

    int CompareTo(object obj)//IComparable Members
    {
      var item = obj as OpcUaNamespaceInfo;
      if (item == null)
        throw new ArgumentException();

      var thisIndex = 0;
      if (!string.IsNullOrEmpty(item.Name))
        thisIndex = Convert.ToInt32(item.Name.Substring(Prefix.Length));

      var currentIndex = 0;
      if (!string.IsNullOrEmpty(Name))
        currentIndex = Convert.ToInt32(Name.Substring(Prefix.Length));

      if (thisIndex == currentIndex)
        return 0;

      if (thisIndex < currentIndex)
        return 1;

      return -1;
    }

    /// <summary>
    /// Liefert eine Aussage darüber, ob das angegebene <see cref="OpcUaNamespaceInfo"/> mit der aktuellen Instanz identisch ist.
    /// </summary>
    /// <param name="obj">Das mit der aktuellen Instanz zu vergleichende <see cref="OpcUaNamespaceInfo"/>.</param>
    /// <returns>true, wenn das angegebene Objekt und die aktuelle Instanz identisch sind.Andernfalls false.</returns>
    public override bool Equals(object obj)
    {
      if (obj == null)
        return false;

      var itemInfo = obj as OpcUaNamespaceInfo;
      if(itemInfo == null)
        return false;

      return Equals(itemInfo);
    }

    /// <summary>
    /// Liefert eine Aussage darüber, ob das angegebene <see cref="OpcUaNamespaceInfo"/> mit der aktuellen Instanz identisch ist.
    /// </summary>
    /// <param name="opcUaNamespaceInfo">Das mit der aktuellen Instanz zu vergleichende <see cref="OpcUaNamespaceInfo"/>.</param>
    /// <returns>true, wenn das angegebene Objekt und die aktuelle Instanz identisch sind.Andernfalls false.</returns>
    public bool Equals(OpcUaNamespaceInfo opcUaNamespaceInfo)
    {
      if (opcUaNamespaceInfo == null)
        return false;

      return Name == opcUaNamespaceInfo.Name;
    }

    /// <summary>
    /// Dient als Hashfunktion für einen bestimmten Typ.
    /// </summary>
    /// <returns>Ein Hashcode für die aktuelle <see cref="OpcUaNamespaceInfo"/>.</returns>
    public override int GetHashCode()
    {
      return this.Name.GetHashCode();
    }
    #endregion

    int IComparable.CompareTo(object obj)//IComparable Members
    {
      return CompareTo(obj);
    }
  }
}
