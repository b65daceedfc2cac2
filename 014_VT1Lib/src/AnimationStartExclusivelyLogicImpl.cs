/*
 * Wraps StartAnimationExclusively: starts the animation that contains the given control, stops the
 * other managed ones, and takes the manager's error code on failure.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
       
namespace VT1Lib
{
    /// <summary>
    /// アニメーション・スタート・エクスクルーシヴリー・ロジック実装クラス
    /// </summary>
    public class AnimationStartExclusivelyLogicImpl : AnimationDoLogicImpl {
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="animMan">アニメーションマネージオブジェクト</param>
        public AnimationStartExclusivelyLogicImpl(AnimationControlManagerImpl animMan)
            : base(animMan) {
        }

        /// <summary>
        /// ドゥアニメーションメソッド
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public override bool DoAnimation(Control ctl) {
            bool bret = this.animMan.StartAnimationExclusively(ctl);
            if (!bret) {
                // The manager never clears its LastError, so the code is copied only when this
                // call has failed.
                this.lastError = this.animMan.LastError;
            }
            return bret;
        }
    }
}
