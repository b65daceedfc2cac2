/*
 * Presenter that, on each UpdateData call, reads the channel manager's IndividualGrab flag and
 * pushes it into the grab setting view model. The view model raises its change event only if the
 * value differs.
 */
namespace Streaming
{
    class IndividualModePresenter : IPresenter
    {
        GrabSettingViewModel grabViewModel;
        ChannelManager channelMan;

        public IndividualModePresenter(GrabSettingViewModel grabViewModel, ChannelManager channelMan)
        {
            this.grabViewModel = grabViewModel;
            this.channelMan = channelMan;
        }

        #region IPresenter メンバ

        public void UpdateData()
        {
            //モデルから取得してグラブ設定ビューモデルを更新
            grabViewModel.UpdateIndividualMode(channelMan.IndividualGrab);
        }

        #endregion
    }
}
