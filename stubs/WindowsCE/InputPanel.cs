// Stand-in for Microsoft.WindowsCE.Forms.InputPanel and InputMethod: the soft input panel (SIP) of Windows CE. A desktop has no SIP input methods, so the list is empty.
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsCE.Forms
{
    public class InputMethod
    {
        public InputMethod(string name, Guid clsid)
        {
            Name = name;
            Clsid = clsid;
        }

        public string Name { get; }

        public Guid Clsid { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class InputPanel : IDisposable
    {
        private static readonly InputMethod NoInputMethod = new InputMethod(string.Empty, Guid.Empty);
        private static InputMethod currentInputMethod = NoInputMethod;

        public InputPanel()
        {
            InputMethods = new List<InputMethod>();
        }

        /// <summary>The input methods installed; none on the desktop.</summary>
        public IList<InputMethod> InputMethods { get; }

        /// <summary>The input method the panel uses (the system wide choice).</summary>
        public InputMethod CurrentInputMethod
        {
            get { return currentInputMethod; }
            set { currentInputMethod = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        public void Dispose()
        {
        }
    }
}
