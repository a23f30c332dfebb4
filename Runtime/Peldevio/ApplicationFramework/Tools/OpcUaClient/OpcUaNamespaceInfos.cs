using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
  /// <summary>
  /// Repräsentiert eine Liste von <see cref="IOpcUaNamespaceInfo"/> Objekten.
  /// </summary>
  public class OpcUaNamespaceInfos : Collection<IOpcUaNamespaceInfo>, IOpcUaNamespaceInfos, ICloneable
  {
    #region methods

    /// <summary>
    /// Erstellt ein flaches Kopie der Liste. Das heißt, die Werte werden kopiert und nicht deren Referenzen. 
    /// </summary>
    /// <returns>Neue <see cref="IOpcUaNamespaceInfos"/> Instanz. Alle darin enthaltenen <see cref="IOpcUaNamespaceInfo"/> sind vom Typ <see cref="OpcUaNamespaceInfo"/></returns>
    protected virtual object Clone()
    {
      return this.CreateFlatClone();
    }
    #endregion

    #region IList overrides
    /// <summary>
    /// Fügt ein neues <see cref="IOpcUaNamespaceInfo"/> in die Liste ein. 
    /// </summary>
    /// <param name="index">Position, an der das Element eingefügt wird.</param>
    protected override void InsertItem(int index, IOpcUaNamespaceInfo item)
    {
      if (this.Any(i => i.Name == item.Name))
        throw new ArgumentException(string.Format(TextsCF.AlreadyExists, TextsCF.Item, item.Name));

      base.InsertItem(index, item);
    }
    #endregion

    #region private methods

    IOpcUaNamespaceInfos CreateFlatClone()
    {
      var infos = new OpcUaNamespaceInfos() as IOpcUaNamespaceInfos;
      foreach (var item in this)
        infos.Add(new OpcUaNamespaceInfo(item.Name, item.Uri));  

      return infos;
    }
    #endregion

    void IOpcUaNamespaceInfos.Sort()
    {
      var list = new List<IOpcUaNamespaceInfo>(this);
      list.Sort();

      this.Clear();
      this.AddRange(list);
    }

    object ICloneable.Clone()
    {
      return Clone();
    }
  }
}
