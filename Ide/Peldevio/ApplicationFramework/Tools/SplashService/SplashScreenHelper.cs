/*
 * Static access point for one splash window held in SplashScreen. Show, hide and message updates
 * run directly when called on the window's dispatcher thread. From any other thread they start a
 * task that invokes the same method on that dispatcher, so the call returns before the change
 * takes effect. A shared flag records whether the window was last shown or hidden. Message updates
 * are ignored when no window is assigned or the flag is clear.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
internal class SplashScreenHelper
{
    public static SplashScreenWindow SplashScreen { get; set; }
    /// <summary>
    /// Set by ShowSplashScreen and cleared by HideSplashScreen, both on the dispatcher thread, and
    /// read by IsShowingSplashScreen.
    /// </summary>
    private static bool ShowingDebugMessages;

    public static void ShowSplashScreen()
    {
        if (SplashScreen == null)
            return;

        if (SplashScreen.Dispatcher.CheckAccess())
        {
            SplashScreen.Show();
            ShowingDebugMessages = true;
        }
        else
        {
            Task.Factory.StartNew(() => SplashScreen.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(ShowSplashScreen)));
        }
    }

    public static void HideSplashScreen()
    {
        if (SplashScreen == null)
            return;

        if (SplashScreen.Dispatcher.CheckAccess())
        {
            SplashScreen.Hide();
            ShowingDebugMessages = false;
        }
        else
        {
            Task.Factory.StartNew(() => SplashScreen.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(HideSplashScreen)));
        }
    }

    public static bool IsShowingSplashScreen()
    {
        return ShowingDebugMessages;
    }

    public static void UpdateSplashDebugMessage(String msg)
    {
        if (SplashScreen == null || !IsShowingSplashScreen())
            return;

        // The cast below expects the DataContext that the window's constructor assigns.
        if (SplashScreen.Dispatcher.CheckAccess())
        {
            ((SplashScreenViewModel)SplashScreen.DataContext).MessageText = msg;
        }
        else
        {
            Task.Factory.StartNew(() => SplashScreen.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => UpdateSplashDebugMessage(msg))));
        }
    }
}
}
