/*
 * Stores one visibility flag and raises VisibleChanged only when UpdateVisible supplies a
 * different value. The flag starts false, so a first update to false raises nothing.
 */
using System;

namespace Streaming
{
    /// <summary>
    /// チャネルの可視属性データを自分のメンバとして管理する親が持つ
    /// ビューモデル用インタフェース
    /// </summary>
    class ChannelVisibleViewModel : IVisibleHolderViewModel
    {
        /// <summary>
        /// チャネルの可視状態が変化した時のイベントです。
        /// </summary>
        public event Action VisibleChanged;

        private bool isVisible;
        public ChannelVisibleViewModel()
        {
        }
        public bool IsVisible
        {
            get { return isVisible; }
            private set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    if (VisibleChanged != null)
                    {
                        VisibleChanged();
                    }

                }
            }
        }


        public void UpdateVisible(bool val)
        {
            IsVisible = val;
        }
    }
}
