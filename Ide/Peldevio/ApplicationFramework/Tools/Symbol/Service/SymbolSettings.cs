namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public class SymbolSettings
    {
        private List<string> symbolFolders;
        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolSettings"/> class.
        /// </summary>
        public SymbolSettings()
        {
            this.symbolFolders = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolSettings"/> class.
        /// </summary>
        /// <param name="symbolFolders">The symbol folders.</param>
        public SymbolSettings(List<string> symbolFolders)
        {
            // The list passed in is stored as given, not copied, so later changes by the caller
            // show through SymbolFolders; null is accepted and then returned by the getter.
            this.symbolFolders = symbolFolders;
        }

        /// <summary>
        /// Gets or sets the list of symbol source folders.
        /// </summary>
        /// <value>The symbol folders.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<string> SymbolFolders
        {
            get
            {
                return this.symbolFolders;
            }

            set
            {
                this.symbolFolders = value;
            }
        }
    }
}
