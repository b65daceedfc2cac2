/*
 * Two contracts: one exposes a sequence of channels, the other receives channels for a trigger
 * list.
 */
using System.Collections.Generic;

namespace Streaming {
    internal interface IChannelListContainer
    {
        IEnumerable<BasicChannel> Channels { get; }
    }

    internal interface IChannelListViewModel
    {
        void UpdateTriggerList(IEnumerable<BasicChannel> channels);
    }
}
