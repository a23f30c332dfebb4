/*
 * A serializable marker object whose ToString returns the text "null".
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Serializable]
    public class CodeGenerationNull
    {
        public override string ToString()
        {
            return "null";
        }
    }
}
