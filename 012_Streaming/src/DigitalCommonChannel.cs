using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// The digital channels (CH5-12) as one group: one scale and one signal-name switch for all.
    /// The first channel added stands for the group's current state.
    /// </summary>
    internal class DigitalCommonChannel : IScaleHolderModel, ISignalNameVisibleHolderModel
    {
        private readonly List<DigitalChannel> channels = new List<DigitalChannel>();

        public event Action ScaleChanged;
        public event Action ScaleListChanged;
        public event Action SignalNameVisibilityToggled;

        public DigitalCommonChannel()
        {
        }

        public void Add(DigitalChannel channel)
        {
            channels.Add(channel);
            if (channels.Count == 1)
            {
                channel.ScaleChanged += () => { if (ScaleChanged != null) ScaleChanged(); };
                channel.ScaleListChanged += () => { if (ScaleListChanged != null) ScaleListChanged(); };
                channel.SignalNameVisibilityToggled += () => { if (SignalNameVisibilityToggled != null) SignalNameVisibilityToggled(); };
            }
        }

        public ScaleItem Scale { get { return channels.First().Scale; } }

        public IEnumerable<ScaleItem> ScaleList { get { return channels.First().ScaleList; } }

        public void ChangeScale(ScaleItem item)
        {
            channels.ForEach(ch => ch.ChangeScale(item));
        }

        public void ChangeScaleList(IEnumerable<ScaleItem> scaleItems)
        {
            channels.ForEach(ch => ch.ChangeScaleList(scaleItems));
        }

        public bool IsSignalNameVisible { get { return channels.First().IsSignalNameVisible; } }

        /// <summary>
        /// Sets every channel to the opposite of the group's current state.
        /// </summary>
        public void ToggleSignalNameVisibility()
        {
            bool visible = !IsSignalNameVisible;
            foreach (var ch in channels.Where(c => c.IsSignalNameVisible != visible))
            {
                ch.ToggleSignalNameVisibility();
            }
        }
    }
}
