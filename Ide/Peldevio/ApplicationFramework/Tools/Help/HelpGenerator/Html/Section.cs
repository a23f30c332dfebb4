/*
 * Represents one help topic as a node in a tree holding a normalized title, an anchor link title,
 * HTML content, child sections, a parent and an indent depth. Merge attaches a following section,
 * either by filling this node's empty content when the titles match or by adding it as a child one
 * level deeper. Merge returns the node that further merges should target. GetSum renders the
 * subtree as nested topic markup. GetTree renders it as a nested list and rewrites LinkTitle to a
 * unique anchor using a shared counter dictionary, so GetSum run after GetTree uses those unique
 * anchors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;


namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html
{
    internal sealed class Section
    {
        public string Title
        {
            get { return _title; }
        }

        public string LinkTitle
        {
            get { return _linkTitle; }
            private set { _linkTitle = value; }
        }

        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        public List<Section> Subsections 
        {
            get { return _subSections; }
        }

        public Section Parent 
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public int Indent 
        {
            get { return _indent; }
            set { _indent = value; }
        }

        /// <summary>
        /// The default anchor is the title with its spaces removed.
        /// </summary>
        public Section(string title, string content) : this(title, content, title.Replace(" ", String.Empty)) { }
        /// <summary>
        /// A section built this way is a root, with no parent and indent 1.
        /// </summary>
        public Section(string title, string content, string linkTitle) : this(title, content, linkTitle, null, 1) { }

        public Section(string title, string content, string linkTitle, Section parent, int indent)
        {
            _title = FixTitle(title);
            Content = content;
            LinkTitle = GetLinkTitle(linkTitle);
            _subSections = new List<Section>();
            _parent = parent;
            _indent = indent;
        }

        public Section Merge(Section sectionToMerge)
        {
            if (Title.Equals(sectionToMerge.Title, StringComparison.OrdinalIgnoreCase))
            {
                // A same-titled section is absorbed only when this node has no visible content;
                // otherwise it falls through and becomes a child like any other.
                if (String.IsNullOrWhiteSpace(Content))
                {
                    Content = sectionToMerge.Content;
                    return this;
                }
            }

            sectionToMerge.Indent = Indent + 1;
            sectionToMerge.Parent = this;
            Subsections.Add(sectionToMerge);
            return sectionToMerge;
        }

        public string GetSum()
        {
            var sum = new StringBuilder();
            sum.Append(Content);

            foreach (var subSection in Subsections)
            {
                sum.Append(subSection.GetSum());
            }

            // The content slot holds this node's content followed by every descendant's rendered
            // sum, depth first, and the indent becomes the sublevel.
            return String.Format(SumFormat, Title, LinkTitle, sum, Indent);
        }

        public string GetTree(Dictionary<string, int> crossReferences)
        {
            string subSections;
            // The parent claims its anchor before its children do, so on a name clash the parent
            // keeps the bare name.
            LinkTitle = GetUniqueLinkTitle(crossReferences);
            if (!Subsections.Any())
            {
                subSections = String.Empty;
            }
            else if (Subsections.Count <= 0)
            {
                subSections = String.Empty;
            }
            else
            {
                var subTreeBuilder = new StringBuilder();
                foreach (var subSection in Subsections)
                {
                    subTreeBuilder.Append(subSection.GetTree(crossReferences));
                }

                subSections = String.Format(ListFormat, subTreeBuilder);
            }

            return String.Format(Subsections.Any() ? ItemWithListFormat : ItemNoListFormat, 
                Title.Replace(" (CF)", ""), LinkTitle, subSections);
        }

        public bool IsEmpty()
        {
            // A node is empty only if it and every descendant have null or whitespace-only
            // content.
            return (String.IsNullOrWhiteSpace(Content) && Subsections.All(s => s.IsEmpty()));
        }

        private static string GetLinkTitle(string linkTitle)
        {
            // Strips anything between angle brackets, across newlines, plus double quotes, then
            // lowercases and decodes entities. For example, "<b>Setup</b> &amp; Run" becomes
            // "setup & run".
            linkTitle = Regex.Replace(linkTitle, @"<(.|\n)*?>", "").Replace("\"", "");
            linkTitle = HttpUtility.HtmlDecode(linkTitle.ToLowerInvariant());
            return linkTitle;
        }

        /// <summary>
        /// Get a unique anchor link that points to the section
        /// </summary>
        private string GetUniqueLinkTitle(IDictionary<string, int> crossReferences)
        {
            // The first use of a name records 0 and keeps it bare; the second returns name1, the
            // third name2.
            if (crossReferences.ContainsKey(LinkTitle))
            {
                crossReferences[LinkTitle] += 1;
                return LinkTitle + crossReferences[LinkTitle];
            }
            
            crossReferences.Add(LinkTitle, 0);
            return LinkTitle;
        }

        private static string FixTitle(string title)
        {
            title = title.Replace(" (CF)", String.Empty);

            // A title with no lowercase letters is returned unchanged.
            if (title.Equals(title.ToUpper()))
            {
                return title;
            }

            var titleParts = new StringBuilder();
            var words = title.Split(' ');
            // Words with a word character other than A–Z in either case, such as a digit, are kept
            // as written. All other words are lowercased and then title-cased, so "GETTING started
            // v2" becomes "Getting Started v2".
            for (int i = 0; i < words.Length; i++)
            {
                // check if all characters are uppercase
                if (!CapitalChars.IsMatch(words[i]))
                {
                    // convert all chars except first to lower case
                    words[i] = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(words[i].ToLowerInvariant());
                }

                // Words are rejoined with single spaces, and because Split keeps empty entries,
                // runs of spaces survive.
                titleParts.Append(words[i]);
                if (i < words.Length - 1)
                {
                    titleParts.Append(' ');
                }
            }

            return titleParts.ToString();
        }

        #region Formatting

        private readonly string _title;

        private readonly List<Section> _subSections;

        private Section _parent;

        private string _linkTitle;

        private string _content;

        private int _indent;
        
        /// <summary>
        /// With IgnoreCase, [A-Z] also covers a–z, so this matches before any word character that
        /// is not an ASCII letter.
        /// </summary>
        private static readonly Regex CapitalChars = new Regex(@"(?=(?![A-Z])\w)", RegexOptions.IgnoreCase);

        /// <summary>
        /// {0} is the display title, {1} the unique anchor used for id, TargetArgument and tocid,
        /// and {2} the nested child list.
        /// </summary>
        private static readonly string ItemNoListFormat = "<li id=\"{1}\" target=\"_content\">{0} <MSHelp:link TargetArgument=\"{1}\" tocid=\"{1}\"/></li>" + Environment.NewLine;
        private static readonly string ItemWithListFormat = "<li id=\"{1}\" target=\"_content\">{0} <MSHelp:link TargetArgument=\"{1}\" tocid=\"{1}\"/>{2}</li>" + Environment.NewLine;
        private static readonly string ListFormat = "<ul target=\"_content\">" + Environment.NewLine + "{0}</ul>" + Environment.NewLine;
        /// <summary>
        /// {0} is the title, {1} the anchor, {2} the combined content and {3} the indent depth
        /// written as sublevel.
        /// </summary>
        private static readonly string SumFormat = "<topic><title>{0}</title><innerDoc name=\"{1}\">{2}</innerDoc><tocsection id=\"{1}\" sublevel=\"{3}\"/></topic>" + Environment.NewLine;
        #endregion
    }
}
