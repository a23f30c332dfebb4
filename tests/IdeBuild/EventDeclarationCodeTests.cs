using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

        [Fact]
        public void InsertedStatementsKeepTheirOrderAndTheComponentsFieldIsDisposedWhenDisposing()
        {
            var screen = new CodeTypeDeclaration("Screen1");
            screen.Members.Add(new CodeMemberMethod { Name = "InitializeComponent" });
            ICodeGenerationHelper helper = new CodeGenerationHelper(screen, null);
            var first = new CodeCommentStatement("A");
            var second = new CodeCommentStatement("B");

            // Every statement was inserted at the same index, so A, B came out B, A.
            helper.InsertCodeStatementsToMethod(helper.InitializeComponent, 0, new CodeStatement[] { first, second });
            // The field (Private | Final) never matched the exact Private, and was disposed unguarded.
            helper.AddField(typeof(IContainer), "components");
            helper.AddDisposeMethod();

            Assert.Equal(new CodeStatement[] { first, second }, helper.InitializeComponent.Statements.Cast<CodeStatement>());
            var code = new StringWriter();
            new CSharpCodeProvider().GenerateCodeFromMember(screen.Members.OfType<CodeMemberMethod>().Single(m => m.Name == "Dispose"), code, new CodeGeneratorOptions());
            Assert.Contains("if ((disposing && (this.components != null))) { this.components.Dispose(); }", Regex.Replace(code.ToString(), @"\s+", " "));
        }
    }
}
