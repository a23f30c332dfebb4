using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using Core.CodeGenerationUtilities;
using Microsoft.CSharp;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Xunit;

namespace Tests.IdeBuild
{
    // The action code generation hooks an action's handler up to the event of a field (or of an
    // object below it) in the generated InitializeComponent.
    public class EventDeclarationCodeTests
    {
        [Fact]
        public void HandlerIsAttachedToTheEventOfTheObjectAtThePropertyPath()
        {
            var screen = new CodeTypeDeclaration("Screen1");
            screen.Members.Add(new CodeMemberMethod { Name = "InitializeComponent" });
            ICodeGenerationHelper helper = new CodeGenerationHelper(screen, null);

            helper.AddEventDeclaration("button1", typeof(Component), "Disposed", "_button1_Disposed_EventHandler", "Owner.Child");

            var code = new StringWriter();
            new CSharpCodeProvider().GenerateCodeFromStatement(helper.InitializeComponent.Statements[helper.InitializeComponent.Statements.Count - 1], code, new CodeGeneratorOptions());
            Assert.Equal("this.button1.Owner.Child.Disposed += new System.EventHandler(this._button1_Disposed_EventHandler);", code.ToString().Trim());
        }
    }
}
