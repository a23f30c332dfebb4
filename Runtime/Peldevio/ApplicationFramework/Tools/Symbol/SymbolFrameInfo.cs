using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// A class to represent information about a frame of an animated symbol.
    /// </summary>
    public class SymbolFrameInfo : ISymbolFrameInfo 
    { 
        global::System.TimeSpan m_Delay;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="delay">A TimeSpan giving the delay between frames.</param>
        public SymbolFrameInfo(TimeSpan delay) 
        { 
            m_Delay = delay; 
        } 

        /// <summary>
        /// The delay between frames
        /// </summary>
        protected virtual TimeSpan Delay 
        { 
            get
            {
                return m_Delay;
            }
        } 
 
        #region ISymbolFrameInfo 
 
        TimeSpan ISymbolFrameInfo.Delay 
        { 
            get
            {
                return Delay;
            }
        } 
 
        #endregion 
    } 
}
