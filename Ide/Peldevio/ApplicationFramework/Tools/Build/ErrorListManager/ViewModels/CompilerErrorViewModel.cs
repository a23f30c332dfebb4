/*
 * Wraps a CodeDom CompilerError for an error list. File, line and column pass straight through,
 * and an icon path and a description are derived from the error.
 */
using System.CodeDom.Compiler;

namespace Peldevio.ApplicationFramework.Tools.Build.ErrorListManager.ViewModels
{
    public class CompilerErrorViewModel
    {
        private readonly CompilerError compilerError;

        public CompilerErrorViewModel(CompilerError compilerError)
        {
            this.compilerError = compilerError;
        }

        public string ImageSource
        {
            get
            {
                // Warnings map to the warning image, and every other error maps to the error
                // image.
                return compilerError.IsWarning 
                    ? "Resources/Images/Warning.png" 
                    : "Resources/Images/Error.png";
            }
        }

        public string Description
        {
            get
            {
                // With ErrorNumber "CS0103" and text "name not found", this gives "CS0103:name not
                // found". A null or empty number gives the text alone.
                return string.IsNullOrEmpty(compilerError.ErrorNumber) 
                    ? compilerError.ErrorText 
                    : $"{compilerError.ErrorNumber}:{compilerError.ErrorText}";
            }
        }

        public string FileName
        {
            get
            {
                return this.compilerError.FileName;
            }
        }

        public int Line
        {
            get
            {
                return compilerError.Line;
            }
        }

        public int Column
        {
            get
            {
                return compilerError.Column;
            }
        }

        public CompilerError CompilerError
        {
            get
            {
                return compilerError;
            }
        }
    }
}
