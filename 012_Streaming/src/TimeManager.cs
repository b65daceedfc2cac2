/*
 * Registers Time objects and looks them up by key. AddTime throws ArgumentException when an
 * instance with the same key is already registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    internal class TimeManager
    {
        private List<Time> timeList = new List<Time>();

        public TimeManager()
        {

        }

        public void AddTime(Time time)
        {
            if (timeList.Exists((Time t) => { return t.Same(time); })) throw new ArgumentException();
            timeList.Add(time);
        }

        public Time GetTime(string v)
        {
            // Returns null for an unknown key, whereas GetTimeAddressKey uses First and throws
            // InvalidOperationException instead.
            return timeList.FirstOrDefault(time => time.Key.Equals(v));
        }

        public string[] GetTimeAddressKey(string timekey)
        {
            return timeList.First(time => time.Key.Equals(timekey)).GetTimeAddressKeys().ToArray();
        }
    }
}
