/*
 * Contract for view models that receive an updated channel label text.
 */
namespace Streaming {
    internal interface IChannelLabelHolderViewModel
    {
        void UpdateLabel(string label);
    }
}
