/*
 * Declares showing and hiding the welcome screen, opening a project file, and an activity event.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IWelcomeScreenService
    {
        void ShowWelcomeScreen();
        void HideWelcomeScreen();
        void OpenProject(string fileName);

        event EventHandler WelcomeScreenActive;
    }
}
