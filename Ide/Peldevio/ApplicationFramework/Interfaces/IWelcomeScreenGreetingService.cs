/*
 * Declares a FirstGreeting event alongside a FireGreeting method.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IWelcomeScreenGreetingService
    {
        event EventHandler FirstGreeting;
        void FireGreeting();
    }
}
