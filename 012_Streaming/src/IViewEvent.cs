/*
 * Event contract: a view raises EventFired with two strings, its control name and an event name.
 */
using System;

namespace Streaming {
    public interface IViewEvent
    {
        event Action<string, string> EventFired;
    }
}
