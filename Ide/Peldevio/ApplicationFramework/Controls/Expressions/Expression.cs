using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Expressions
{
    /// <summary>
    /// A named, grouped expression script of a project, as the expressions tool loads it and the
    /// designer import creates it.
    /// </summary>
    public class Expression : IExpression
    {
        public Expression()
        {
        }

        public Expression(string name, string description, string group, string script, Guid projectGuid)
        {
            Name = name;
            Description = description;
            Group = group;
            Script = script;
            ProjectGuid = projectGuid;
        }

        public string Name { get; set; }

        public string Group { get; set; }

        public string Description { get; set; }

        public string Script { get; set; }

        public bool IsPublic { get; set; }

        public Guid ProjectGuid { get; set; }

        /// <summary>
        /// A copy with the same values, owned by the same project.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// A copy owned by the project open now.
        /// </summary>
        public IExpression CloneToCurrentProject()
        {
            var expression = (Expression)Clone();
            expression.ProjectGuid = ServiceContainerCF.GetService<IProjectManager>().Project.Guid;
            return expression;
        }
    }
}
