/*
 * Command that moves a channel's base line by the view model's current vertical move amount. The
 * amount is read at Execute time, converted into a WaveDistance by the location manager, and then
 * passed with the channel key to the channel manager.
 */
namespace Streaming
{
    /// <summary>
    /// ベースラインを移動する
    /// </summary>
    class MoveBaseLineCommand : IExecutableCommand
    {
        IMovableViewModel viewModel;
        readonly string channelKey;

        readonly ChannelManager chMan;
        WaveLocationManager locman;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="channelKey"></param>
        /// <param name="chMan"></param>
        /// <param name="locman"></param>
        public MoveBaseLineCommand(IMovableViewModel viewModel, string channelKey, ChannelManager chMan, WaveLocationManager locman)
        {
            this.viewModel = viewModel;
            this.channelKey = channelKey;

            this.chMan = chMan;

            this.locman = locman;
        }

        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            //移動量Y取得
            decimal moveAmountY = viewModel.MoveAmountY;

            //距離計算オブジェクト取得
            WaveDistance distance = locman.GenerateDistance(moveAmountY);

            //変位実行
            chMan.MoveBaseLine(channelKey, distance);
        }

        /// <summary>
        /// 実行可否
        /// </summary>
        /// <returns></returns>
        public bool CanExecute()
        {
            // Never blocked; a move amount of zero is still passed through to both managers.
            return true;
        }
    }
}
