/*
 * Looks up IDE text resources by name in the TextsIde resource manager with its configured
 * culture, and the StringResourceToolIde tool registers an instance as the IStringResourceService.
 * The generic overload lets callers name a resource through a member-access lambda instead of a
 * string.
 */
using System;
using System.Linq.Expressions;
using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.WelcomeScreen;

namespace Peldevio.ApplicationFramework.Tools.StringResourceService
{
    public class StringResourceService : IStringResourceService
    {
        #region IStringResourceService Members
        /// <summary>
        /// Virtual, and the lambda overload also goes through it, so an override changes both.
        /// ResourceManager.GetString returns null for an unknown name.
        /// </summary>
        protected virtual string GetResourceString(string resourceName)
        {
            return TextsIde.ResourceManager.GetString(resourceName, TextsIde.Culture);
        }
        #endregion

        /// <summary>
        /// Only the member's name is used, never its value: for () =&gt; TextsIde.Title the lookup
        /// key is "Title". Any body that is not a member access makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public string GetResourceString<T>(Expression<Func<T>> expression) => GetResourceString(((MemberExpression) expression.Body).Member.Name);
    }

    [PeldevioTool]
    [DependentUpon(typeof(WelcomeScreenTool))]
    public class StringResourceToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            // Base registrations run first; then one StringResourceService instance is registered
            // for the tool.
            base.RegisterServices();
            RegisterService<IStringResourceService>(new StringResourceService());
        }
    }
}
