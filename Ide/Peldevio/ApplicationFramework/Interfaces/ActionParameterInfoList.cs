using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This class can be used as collection for action parameters. 
    /// It's main usage is for combining the parameters for actions fetched from various sources.
    /// </summary>
    [Serializable]
    public class ActionParameterInfoList : List<IActionParameterInfo>, ICloneable
    {
        #region ICloneable members

        /// <summary>
        /// Items that do not implement ICloneable are dropped, so the clone can hold fewer
        /// parameters than the source.
        /// </summary>
        public virtual object Clone()
        {
            ActionParameterInfoList clone = new ActionParameterInfoList();
            foreach (IActionParameterInfo item in this)
            {
                ICloneable cloneable = item as ICloneable;
                if (cloneable != null)
                {
                    IActionParameterInfo clonedItem = (IActionParameterInfo)cloneable.Clone();
                    clone.Add(clonedItem);
                }
            }

            return clone;
        }

        /// <summary>
        /// The explicit interface member forwards to the virtual Clone so that derived lists can
        /// override it.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
