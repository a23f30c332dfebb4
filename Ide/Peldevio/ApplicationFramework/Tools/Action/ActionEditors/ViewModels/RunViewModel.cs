/*
 * Backs an editor for a run action that holds an executable path and an argument string. Two
 * commands carry text from the view into the action parameters "filePath" and "arguments".
 * InitActionParameterValues goes the other way: it loads parameter slots 0 and 1 into the two
 * observables, then raises change notifications.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels
{
  public class RunViewModel : ActionEditorViewModelBase
  {
    /// <summary>
    /// Each command is created on first read and cached, so every binding gets the same instance.
    /// </summary>
    private ICommand _argumentsCommand;
    private ICommand _executableCommand;

    public Observable<string> Executable { get; set; }
    public Observable<string> Arguments { get; set; }


    public RunViewModel()
      {
      Executable = new Observable<string>("");
      Arguments = new Observable<string>("");
      }

    public static string ArgumentsWatermarkText => Peldevio.ApplicationFramework.Resources.Texts.TextsIde.EnterArguments;

    public static string ExecutableWatermarkText => Peldevio.ApplicationFramework.Resources.Texts.TextsIde.EnterExecutable;

    public ICommand ArgumentsCommand
      {
      get
        {
        return this._argumentsCommand ?? (this._argumentsCommand = new DelegateCommand<string>((Action<string>)(text =>
        {
        // Null text, or text equal to the watermark prompt, is ignored, so the prompt is never
        // stored as an argument.
        if (text == null || text.Equals(ArgumentsWatermarkText))
          return;
        this.SetActionParameter("arguments", (object)text);
        })));
        }
      }

    public ICommand ExecutableCommand
    {
    get
      {
      return this._executableCommand ?? (this._executableCommand = new DelegateCommand<string>((Action<string>)(text =>
      {
      if (text == null || text.Equals(ExecutableWatermarkText))
        return;
      this.SetActionParameter("filePath", (object)text);
      })));
      }
    }

    protected override void InitActionParameterValues()
      {
      // Slot 0 must hold the executable and slot 1 the arguments; a value that is not a string
      // becomes null through as.
      this.Executable.Value = this.Action.ActionMethodInfo.ActionParameterInfo[0].Value as string;
      this.Arguments.Value = this.Action.ActionMethodInfo.ActionParameterInfo[1].Value as string;
      this.FirePropertyChanged<Observable<string>>((System.Linq.Expressions.Expression<Func<Observable<string>>>) (() => this.Executable));
      this.FirePropertyChanged<Observable<string>>((System.Linq.Expressions.Expression<Func<Observable<string>>>) (() => this.Arguments));
      }
  }
}
