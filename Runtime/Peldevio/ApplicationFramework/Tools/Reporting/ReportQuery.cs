/*
 * Describes one report query: its text and the database alias it runs against, each raising a
 * property-changed notification when set to a different value.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    public sealed class ReportQuery : DesignerItemBase
    {

        #region Properties

        private string queryText;
        public string QueryText
        {
            get => queryText;
            set
            {
                // The inequality check keeps assignments of an unchanged string from raising
                // notifications, so listeners see only real edits; the comparison is ordinal and
                // case-sensitive.
                if (queryText != value)
                {
                    queryText = value;
                    FirePropertyChanged("QueryText");
                }
            }
        }
        private string queryDatabase;
        public string QueryDatabase
        {
            get => queryDatabase;
            set
            {
                if (queryDatabase != value)
                {
                    queryDatabase = value;
                    FirePropertyChanged("QueryDatabase");
                }

            }
        }

        #endregion

    }
}
