using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    /// <summary>
    /// Provides the hyperlinks per debugger manufacturer for the 'Usefull Links' user control.
    /// </summary>
    public static class DebuggerLinkProvider
    {
        /// <summary>
        /// Gets the debugger links.
        /// </summary>
        /// <value>
        /// The debugger links.
        /// </value>
        public static List<PeldevioHyperlink> DebuggerLinks { get; private set; }

        /// <summary>
        /// Initializes the <see cref="DebuggerLinkProvider"/> class.
        /// </summary>
        static DebuggerLinkProvider()
        {
            // The static constructor runs once per app domain, so this check is always true here;
            // the list starts empty.
            if (DebuggerLinks == null)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Initializes all list of debugger product links.
        /// </summary>
        private static void Initialize()
        {
            // The list is created empty; callers receive it with no links unless they add entries
            // to it.
            DebuggerLinks = new List<PeldevioHyperlink>();
        }
    }

    /// <summary>
    /// Peldevio Hyperlink class
    /// </summary>
    public class PeldevioHyperlink
    {
        private Hyperlink hyperLink;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeldevioHyperlink"/> class.
        /// </summary>
        /// <param name="displayName">Display name of hyperlink</param>
        /// <param name="uriString">URI string of hyperlink</param>
        public PeldevioHyperlink(string displayName, string uriString)
        {
            this.Initialize(displayName, uriString);
        }

        /// <summary>
        /// Gets the Hyperlink.
        /// </summary>
        /// <value>
        /// The Hyperlink.
        /// </value>
        public Hyperlink HyperLink 
        {
            get
            {
                return this.hyperLink;
            }
        }

        /// <summary>
        /// Initialize hyperlink
        /// </summary>
        /// <param name="displayName">Display name of hyperlink</param>
        /// <param name="uriString">URI string of hyperlink</param>
        private void Initialize(string displayName, string uriString)
        {
            // Wrapping the text in a Run gives the WPF Hyperlink its visible content.
            this.hyperLink = new Hyperlink(new System.Windows.Documents.Run(displayName));
            {
                this.hyperLink.RequestNavigate += OnHyperlinkRequestNavigate;
                // The Uri constructor throws for a malformed or relative string, so a bad
                // uriString fails at construction.
                this.hyperLink.NavigateUri = new System.Uri(uriString);
            }                    
        }

        private void OnHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The URI is started as a process, so the shell picks the handler, such as the
                // default browser.
                Process.Start(e.Uri.ToString());
            }
            catch
            {
                // Suppress any error
            }
        }
    }
}
