/*
 * Disposable dialog that shows an exception and a file path and returns a DialogResult.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IExceptionDialog : IDisposable
  {
    DialogResult ShowDialog(Exception unhandledException, string filePath);
  }
}
