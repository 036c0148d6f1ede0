/*
 * Raises events when the keyboard is shown or hidden.
 */
using System;

namespace Jetty_Mobile.Services.Keyboard;

public interface IKeyboardService
{
    event EventHandler KeyboardIsShown;
    event EventHandler KeyboardIsHidden;
}
