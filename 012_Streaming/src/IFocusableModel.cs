/*
 * Contract for models whose focus can be switched on or off, with a FocusToggled event.
 */
using System;

namespace Streaming {
    internal interface IFocusableModel
    {
        event Action FocusToggled;
        bool IsFocused { get; }
        void FocusOn();
        void FocusOff();
    }
}
