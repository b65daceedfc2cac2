/*
 * View model contract for the selected scale: reading it, changing it, and receiving the available
 * scale list.
 */
using System.Collections.Generic;

namespace Streaming {
    public interface IScaleHolderViewModel
    {
        ScaleItem SelectedScale { get;}
        void ChangeSelectedScale(ScaleItem scaleItem);
        void UpdateScaleList(IEnumerable<ScaleItem> scaleList);
    }
}
