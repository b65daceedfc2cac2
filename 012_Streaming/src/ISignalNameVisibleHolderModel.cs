/*
 * Model contract for a signal-name visibility flag that is toggled and has a toggle event.
 */
using System;

namespace Streaming {
    internal interface ISignalNameVisibleHolderModel {
        event Action SignalNameVisibilityToggled;
        bool IsSignalNameVisible { get; }
        void ToggleSignalNameVisibility();
    }
}
