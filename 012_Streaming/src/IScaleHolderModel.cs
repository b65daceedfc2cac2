/*
 * Model contract holding a current scale and a list of scales, with a change method and a change
 * event for each.
 */
using System;
using System.Collections.Generic;

namespace Streaming {
    interface IScaleHolderModel
    {
        ScaleItem Scale { get; }
        IEnumerable<ScaleItem> ScaleList { get; }
        event Action ScaleChanged;
        event Action ScaleListChanged;
        void ChangeScale(ScaleItem item);
        void ChangeScaleList(IEnumerable<ScaleItem> scaleItems);
    }
}
