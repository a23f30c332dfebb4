using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Expressions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Expressions
{
	/// <summary>
	/// helper class to manage expressions
	/// </summary>
	public class ExpressionsService : IExpressionsService, IDisposable
	{

		#region Private Fields
		private INameCreationService nameCreationService;
		private IProjectManager projectManager;
		private BindingList<IExpression> expressions;
		private BindingList<IExpression> userGlobalExpressions;

		//Gets the Paths of the user and project settings
		private static string filePathUser = null;
		private static string filePathProject = null;

		private IExpressionManager expressionManager;
		#endregion
		#region Constructor
		/// <summary>
		/// constructor
		/// </summary>
		public ExpressionsService()
		{
			SubscribeEvents();
		}

		#endregion

		#region Private Methods

		private void SubscribeEvents()
		{
			// GetServiceSafe may return null, in which case no project events are handled and
			// ExpressionManager stays unset unless assigned through the interface.
			projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
			if (projectManager != null)
			{
				projectManager.ProjectClosing += ON_ProjectClosing;
				projectManager.ProjectOpened += ON_ProjectOpened;
				projectManager.ProjectItemAdded += ON_ProjectItemAdded;
			}
		}

		private void UnSubscribeEvents()
		{
			if (projectManager != null)
			{
				projectManager.ProjectOpened -= ON_ProjectOpened;
				projectManager.ProjectItemAdded -= ON_ProjectItemAdded;
				projectManager.ProjectClosing -= ON_ProjectClosing;
				// Nulling the manager makes a second Dispose do nothing.
				projectManager = null;
			}
		}
		private void ON_ProjectItemAdded(object sender, ProjectItemFactoryEventArgs e)
		{
			var designerProjectItem = e.ProjectItem as IDesignerProjectItem;
			if (designerProjectItem != null)
			{
				// Only the ExpressionManager designer type is picked up; other added items are
				// ignored.
				if (designerProjectItem.DesignerType == typeof(ExpressionManager))
				{
					ExpressionManager = designerProjectItem.ContainedObject as IExpressionManager;
				}
			}
		}

		private void ON_ProjectOpened(object sender, EventArgs e)
		{
			// A manager already set by ON_ProjectItemAdded is kept; otherwise a new
			// ExpressionManager designer is added, whose ProjectItemAdded event then fills the
			// field.
			if (!(ExpressionManager == null))
			{
				return;
			}

			projectManager.AddNewDesigner(typeof(ExpressionManager), false);
		}

		private void ON_ProjectClosing(object sender, EventArgs e)
		{
			// Cleared on close so the next project's manager is found again when it opens; until
			// then Expressions would fail on the null manager.
			this.ExpressionManager = null;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// returns a binding list of the expressions of the current project
		/// </summary>
		protected virtual IExtendedBindingList<IExpression> Expressions => ExpressionManager.Expressions;

		/// <summary>
		/// returns a list of all global expressions
		/// </summary>
		protected virtual IList<IExpression> AllGlobalExpressions
		{
			get
			{
				// Library expressions come first, then user ones; a new list is built on each get,
				// so changes to it do not reach either source list.
				var ret = new List<IExpression>(this.LibraryGlobalExpressions);
				ret.AddRange(UserGlobalExpressions);
				return ret;
			}
		}

		/// <summary>
		/// returns a list of all expressions that stored as common settings for all users
		/// </summary>
		protected virtual IList<IExpression> UserGlobalExpressions
		{
			get
			{
				if (userGlobalExpressions == null)
				{
					// Loaded once on first use and cached; later changes to the file on disk are
					// not read again.
					userGlobalExpressions = LoadGlobalExpression(filesPathUser);
				}

				return userGlobalExpressions;
			}
		}

		/// <summary>
		/// returns a list of all expressions that stored as common settings for project files
		/// </summary>
		private IList<IExpression> LibraryGlobalExpressions
		{
			get
			{
				// Library expressions are loaded once and never saved by this class.
				if (this.expressions == null)
				{
					this.expressions = LoadGlobalExpression(ExpressionsService.filesPathProject);
				}

				return expressions;
			}
		}

		/// <summary>
		/// gets or sets the expression manager of the current project
		/// </summary>
		protected IExpressionManager ExpressionManager
		{
			get { return expressionManager; }
			set { expressionManager = value; }
		}

		/// <summary>
		/// returns a list of expression groups that are available
		/// </summary>
		protected virtual IList<string> ExpressionGroups
		{
			get
			{
				var groups = new List<string>();
				foreach (IExpression expression in this.Expressions)
				{
					// Empty or null groups are skipped and duplicates are kept once, in order of
					// first appearance.
					if (!string.IsNullOrEmpty(expression.Group) && !groups.Contains(expression.Group))
					{
						groups.Add(expression.Group);
					}
				}

				return groups;
			}
		}

		/// <summary>
		/// returns a list of library expression groups that are available
		/// </summary>
		protected virtual IList<string> LibraryExpressionGroups
		{
			get
			{
				var groups = new List<string>();
				foreach (IExpression expression in this.AllGlobalExpressions)
				{
					if (!string.IsNullOrEmpty(expression.Group) && !groups.Contains(expression.Group))
					{
						groups.Add(expression.Group);
					}
				}

				return groups;
			}
		}

		/// <summary>
		/// Adds as new IExpression to the expressions
		/// </summary>
		/// <param name="newExpression">the expression that should be added</param>
		protected virtual void AddExpression(IExpression newExpression)
		{
			if (!ValidateExpression(ref newExpression))
			{
				return;
			}

			this.Expressions.Add(newExpression);
		}

		/// <summary>
		/// Deletes the expression with the given name
		/// </summary>
		/// <param name="expressionName">name of deleted expression</param>
		protected virtual void DeleteExpression(string expressionName)
		{
			// Removes only the first match and breaks at once, since removing while still
			// enumerating the list would throw.
			foreach (IExpression expression in this.Expressions)
			{
				if (expression.Name == expressionName)
				{
					this.Expressions.Remove(expression);
					break;
				}
			}
		}


		/// <summary>
		/// changes one IExpression against another IExpression
		/// </summary>
		/// <param name="oldExpression">the expression that has to be changed</param>
		/// <param name="newExpression">the expression that should be used instead of the old one</param>
		protected virtual void EditExpression(IExpression oldExpression, IExpression newExpression)
		{
			// The old expression is removed before validation so that keeping its own name does
			// not count as a clash with itself.
			this.Expressions.Remove(oldExpression);
			// On cancel the old name is put back; with the old entry already removed that name no
			// longer clashes, so the edited expression is still added.
			if (!ValidateExpression(ref newExpression))
			{
				// It will be forced to old name
				newExpression.Name = oldExpression.Name;
			}

			this.Expressions.Add(newExpression);
		}

		/// <summary>
		/// Edits the expression
		/// </summary>
		/// <param name="editedExpression">the expression that should be used instead of the old one</param>
		protected virtual void EditExpressionScript(IExpression editedExpression)
		{
			IExpression oldExpression = null;
			foreach (IExpression expression in this.Expressions)
			{
				if (expression.Name == editedExpression.Name)
				{
					oldExpression = expression;
					break;
				}
			}

			// If no expression has the edited name, oldExpression stays null and only the Add
			// takes effect.
			this.Expressions.Remove(oldExpression);
			this.Expressions.Add(editedExpression);
		}

		/// <summary>
		/// Deletes the global expression
		/// </summary>
		/// <param name="expression">IExpression the expression that should be deleted </param>
		protected virtual void DeleteGlobalExpression(IExpression expression)
		{
			this.UserGlobalExpressions.Remove(expression);
			// Rewrites the user file after removal; an expression not in the list leaves the list
			// unchanged but the file is still written.
			SaveGlobalExpression(filesPathUser, this.UserGlobalExpressions);
		}

		/// <summary>
		/// Saves the global expression
		/// </summary>
		/// <param name="expression">IExpression the expression that added </param>
		protected virtual void SaveGlobalExpression(IExpression expression)
		{
			// Global expressions are checked against both the library and user lists, not against
			// the project expressions.
			if (!ValidateExpression(ref expression, false))
			{
				return;
			}

			this.UserGlobalExpressions.Add(expression);
			// The whole user list is written back to the file on every save, so the file always
			// mirrors the list in memory.
			SaveGlobalExpression(filesPathUser, this.UserGlobalExpressions);
		}

		/// <summary>
		/// Checks all conditions to add a new expression or editing one of the existing expression.
		/// </summary>
		/// <param name="expression">Edited or new expression</param>
		/// <param name="forInstalledExpressions">True if the installed expressions are edited</param>
		/// <returns>Returns if the expression is valid to work on it</returns>
		private bool ValidateExpression(ref IExpression expression, bool forInstalledExpressions = true)
		{
			string message = string.Empty;

			// Loops until the name is both unused in the chosen scope and accepted by the name
			// creation service; each pass asks the user for a new name. IsValidName runs only when
			// the name is unused, so message stays empty on a clash and is filled only for an
			// invalid name, which picks the dialog text below.
			while (ValidateExpressionName(expression.Name, forInstalledExpressions) == false || this.nameCreationServiceIde.IsValidName(expression.Name, ref message) == false)
			{
				RenameDialogViewModel viewModel = new RenameDialogViewModel();
				viewModel.OldName = expression.Name;
				if (string.IsNullOrEmpty(message))
				{
					viewModel.DialogTitle = TextsIde.NameConflict;
					viewModel.InformationDescription = string.Concat(TextsIde.NameConflictsExpression, TextsIde.PleaseEnterANewName);
				}
				else
				{
					viewModel.DialogTitle = TextsIde.InvalidNameDialog;
					viewModel.InformationDescription = string.Concat(TextsIde.NameConflictsInvalidExpression, TextsIde.PleaseEnterANewName);
				}

				RenameDialogView dialog = new RenameDialogView(viewModel);
				// Cancelling the dialog leaves the expression with whatever name it last had and
				// makes the caller skip the add or save.
				if (dialog.ShowDialog() == false)
				{
					return false;
				}

				// The renamed expression goes round the loop again, so a name the user types that
				// still clashes or is invalid brings the dialog back.
				expression.Name = viewModel.NewName;
			}

			return true;
		}

		/// <summary>
		/// Checks that there is no other expression with the same name; returns false if one is found, otherwise true.
		/// </summary>
		/// <param name="expressionName">Name of the expression</param>
		/// <param name="forInstalledExpressions">Validation type</param>
		/// <returns>Returns validation result</returns>
		private bool ValidateExpressionName(string expressionName, bool forInstalledExpressions)
		{
			if (forInstalledExpressions)
			{
				foreach (var expression in Expressions)
				{
					if (expression.Name == expressionName)
					{
						return false;
					}
				}
			}
			else
			{
				foreach (var expression in AllGlobalExpressions)
				{
					if (expression.Name == expressionName)
					{
						return false;
					}
				}
			}

			return true;
		}

		private INameCreationService nameCreationServiceIde
		{
			get
			{
				if (this.nameCreationService == null)
				{
					// Looked up on first validation rather than in the constructor.
					this.nameCreationService = ServiceContainerCF.GetService<INameCreationService>();
				}

				return this.nameCreationService;
			}
		}

		/// <summary>
		/// Gets path of the user expressions file
		/// </summary>
		private static string filesPathUser
		{
			get
			{
				// Both paths are static, so they are resolved once and shared by all instances.
				if (filePathUser == null)
				{
					filePathUser = ServiceContainerCF.GetService<IFileSettingsServiceIde>().FileNameInCommonApplicationDataFolder(ExpressionsConstant.ExpressionXmlName);
				}

				return filePathUser;
			}
		}

		/// <summary>
		/// Gets path of the library expressions file
		/// </summary>
		private static string filesPathProject
		{
			get
			{
				if (filePathProject == null)
				{
					filePathProject = ServiceContainerCF.GetService<IFileSettingsServiceIde>().FileNameInCommonApplicationDataFolder(ExpressionsConstant.GlobalExpressionXmlName);
				}

				return filePathProject;
			}
		}

		/// <summary>
		/// Loads expressions from the file.
		/// </summary>
		/// <param name="path">Loaded path</param>
		/// <returns>Loaded expressions list</returns>
		private static BindingList<IExpression> LoadGlobalExpression(string path)
		{
			// A missing file is not an error; it yields an empty list, so the first save creates
			// the file.
			if (!File.Exists(path))
			{
				return new BindingList<IExpression>();
			}

			try
			{
				var configContainer = XElement.Load(path);
				// Every field element must be present: a missing child makes .Value throw
				// NullReferenceException, and the catch below then drops the whole file and
				// returns an empty list. Other failures, such as malformed XML, are not caught.
				var expressions = configContainer.Elements(ExpressionsConstant.RootElement)
					.Select(element => new Expression()
					{
						Name = element.Element(ExpressionsConstant.NameElement).Value,
						Group = element.Element(ExpressionsConstant.GroupElement).Value,
						Description = element.Element(ExpressionsConstant.DescriptionElement).Value,
						Script = element.Element(ExpressionsConstant.ScriptElement).Value
					}).Cast<IExpression>();
				return new BindingList<IExpression>(expressions.ToList());
			}
			catch (NullReferenceException)
			{
				return new BindingList<IExpression>();
			}
		}

		/// <summary>
		/// Saves expressions to the file.
		/// </summary>
		/// <param name="path">Path of the file</param>
		/// <param name="expressions">Expressions that saved</param>
		private void SaveGlobalExpression(string path, IList<IExpression> expressions)
		{
			var xmlRootProject = new XElement(ExpressionsConstant.RootProject);
			SetExpressionElements(expressions, xmlRootProject);

			var xDocumentProject = new XDocument(xmlRootProject);
			xDocumentProject.Save(path);
		}

		/// <summary>
		/// Sets the expression elements.
		/// </summary>
		/// <param name="expressions">Collected expressions</param>
		/// <param name="configRoot">Config Xml Element</param>
		private static void SetExpressionElements(IList<IExpression> expressions, XElement configRoot)
		{
			foreach (var expression in expressions)
			{
				XElement expressionElement = GenerateExpressionElement(expression);
				configRoot.Add(expressionElement);
			}
		}

		private static XElement GenerateExpressionElement(IExpression expression)
		{
			var xmlRoot = new XElement(ExpressionsConstant.ExpressionRoot,
				new XElement(ExpressionsConstant.NameElement, expression.Name),
				new XElement(ExpressionsConstant.GroupElement, expression.Group),
				new XElement(ExpressionsConstant.DescriptionElement, expression.Description),
				new XElement(ExpressionsConstant.ScriptElement, expression.Script));
			return xmlRoot;
		}

		#endregion
		/// <summary>
		/// Disposes unwanted objects
		/// </summary>
		protected virtual void Dispose()
		{
			UnSubscribeEvents();
		}

		#region Interface Implementations

		#region IExpressionsService interface

		IExtendedBindingList<IExpression> IExpressionsService.Expressions
		{
			[DebuggerStepThrough]
			get => this.Expressions;
		}

		IList<IExpression> IExpressionsService.AllGlobalExpressions
		{
			[DebuggerStepThrough]
			get => this.AllGlobalExpressions;
		}

		IList<IExpression> IExpressionsService.UserGlobalExpressions
		{
			[DebuggerStepThrough]
			get => this.UserGlobalExpressions;
		}

		IList<string> IExpressionsService.ExpressionGroups
		{
			[DebuggerStepThrough]
			get => this.ExpressionGroups;
		}

		IList<string> IExpressionsService.LibraryExpressionGroups
		{
			[DebuggerStepThrough]
			get => this.LibraryExpressionGroups;
		}

		void IExpressionsService.AddExpression(IExpression newExpression)
		{
			AddExpression(newExpression);
		}

		void IExpressionsService.DeleteExpression(string expressionName)
		{
			DeleteExpression(expressionName);
		}

		void IExpressionsService.EditExpression(IExpression oldExpression, IExpression newExpression)
		{
			EditExpression(oldExpression, newExpression);
		}

		void IExpressionsService.EditExpressionScript(IExpression editedExpression)
		{
			EditExpressionScript(editedExpression);
		}
		IExpressionManager IExpressionsService.ExpressionManager
		{
			[DebuggerStepThrough]
			get => ExpressionManager;
			[DebuggerStepThrough]
			set => ExpressionManager = value;
		}
		void IExpressionsService.DeleteGlobalExpression(IExpression expression)
		{
			DeleteGlobalExpression(expression);
		}

		void IExpressionsService.SaveGlobalExpression(IExpression expression)
		{
			SaveGlobalExpression(expression);
		}

		#endregion IExpressionsService interface

		#region IDisposable interface

		void IDisposable.Dispose()
		{
			Dispose();
		}


		#endregion IDisposable interface

		#endregion Interface Implementations
	}
}
