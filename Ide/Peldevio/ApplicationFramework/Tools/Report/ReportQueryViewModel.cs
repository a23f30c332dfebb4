/*
 * Wraps a ReportQuery so a property grid can edit it, checking and normalizing values on their way
 * into the model. The constructor and the QueryDatabase setter pass the alias through
 * ValidAliasName, and the getter maps it back through DisplayAliasName. The Name, QueryDatabase
 * and QueryText setters write to the model first and then raise PropertyChanged with the
 * property's name. IsPublic and ProjectGuid are read-only through their interfaces.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Reporting;
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// Wrapper class to present a report query to the ui according to PropertyGrid required interfaces.
    /// </summary>
    public sealed class ReportQueryViewModel : INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {

        #region Contructor

        /// <summary>
        /// The stored database alias is normalized on wrap, so any alias other than
        /// DatabaseAliasName or DatabaseAliasNameReadonly becomes an empty string in the model.
        /// </summary>
        public ReportQueryViewModel(ReportQuery reportQuery)
        {
            this.model = reportQuery;
            // The normalized alias is written into the wrapped ReportQuery itself, so the object
            // the caller passed in changes as soon as it is wrapped.
            this.Model.QueryDatabase = ValidAliasName(this.Model.QueryDatabase);
        }

        #endregion

        #region Property

        #region Model

        public ReportQuery Model
        {
            get
            {
                return this.model;
            }
        }

        #endregion

        #region Name

        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                this.Model.Name = value;
                // Name is stored without any check; the event is raised only after the model holds
                // the new value, so listeners read the updated name.
                this.PropertyChanged.Fire(this, new PropertyChangedEventArgs("Name"));
            }
        }

        #endregion
        
        #region QueryDatabase

        /// <summary>
        /// The getter and setter are not symmetric: the model stores only DatabaseAliasName,
        /// DatabaseAliasNameReadonly or empty, while the display shows DatabaseAliasNameReadonly or DatabaseAliasName.
        /// </summary>
        public string QueryDatabase
        {
            get
            {
                // An empty alias in the model, for example one just normalized from an unknown
                // value, is shown as DatabaseAliasName, so the grid never displays an empty alias.
                return DisplayAliasName(this.Model.QueryDatabase);
            }
            set
            {
                // Assigning an unrecognized alias stores an empty string, and the getter then
                // reports DatabaseAliasName rather than the value just set.
                this.Model.QueryDatabase = ValidAliasName(value);
                this.PropertyChanged.Fire(this, new PropertyChangedEventArgs("QueryDatabase"));
            }
        }

        #endregion

        #region QueryText

        public string QueryText
        {
            get
            {
                return this.Model.QueryText;
            }
            set
            {
                // Null or empty text skips both checks and is stored as is, which clears the
                // query.
                if (!string.IsNullOrEmpty(value))
                {
                    if (char.IsWhiteSpace(value[0]))
                    {
                        throw new ArgumentException(TextsIde.ReportQuery_QueryTextValidationWhitespace);
                    }

                    // Validation throws before the model is touched, so a rejected value leaves
                    // the previous query text in place and raises no event.
                    if (!this.IsValidQuery(value))
                    {
                        throw new ArgumentException(TextsIde.ReportQuery_QueryTextValidationError);
                    }
                }

                this.Model.QueryText = value;
                this.PropertyChanged.Fire(this, new PropertyChangedEventArgs("QueryText"));
            }
        }

        #endregion

        #region NotifierEvent

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion

        #region Private Method

        private bool IsValidQuery(string query)
        {
            // Only a prefix check: "select * from t" passes, but "SELECT\t*" or "SELECT*" fail
            // because a literal space must follow the keyword.
            return query.StartsWith("SELECT ", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Expects a non-null alias, since Equals is called on the argument; the comparison is
        /// ordinal and case-sensitive.
        /// </summary>
        private static string ValidAliasName(string databaseAliasName)
        {
            if (databaseAliasName.Equals(ReportDesignerView.DatabaseAliasName)
                || databaseAliasName.Equals(ReportDesignerView.DatabaseAliasNameReadonly))
            {
                return databaseAliasName;
            }
            else
            {
                return string.Empty;
            }
        }

        private static string DisplayAliasName(string databaseAliasName)
        {
            // A null alias is treated like DatabaseAliasName, so only an exact
            // DatabaseAliasNameReadonly value is shown as itself.
            if (databaseAliasName == null)
            {
                databaseAliasName = ReportDesignerView.DatabaseAliasName;
            }

            if (databaseAliasName.Equals(ReportDesignerView.DatabaseAliasNameReadonly))
            {
                return databaseAliasName;
            }
            else
            {
                return ReportDesignerView.DatabaseAliasName;
            }
        }

        #endregion

        #region IPublic

        bool IPublic.IsPublic
        {
            get
            {
                return this.Model.IsPublic;
            }
            set
            {
                // Implemented explicitly, so these values are reachable only through the
                // interface, where the getter reads the model and the setter always throws.
                throw new NotSupportedException();
            }
        }

        Guid IProjectGuid.ProjectGuid
        {
            get { return this.Model.ProjectGuid; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Field

        /// <summary>
        /// Set once in the constructor, so the wrapper stays bound to a single ReportQuery.
        /// </summary>
        private readonly ReportQuery model;

        #endregion
    }
}
