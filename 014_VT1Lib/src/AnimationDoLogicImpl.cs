using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// アニメーション・エクスクルーシヴ・スタート・ロジック実装クラス
    /// </summary>
    public abstract class AnimationDoLogicImpl : ILastError
    {
        /// <summary>
        /// 最後のエラーコード
        /// </summary>
        protected int lastError;

        /// <summary>
        /// アニメーションマネージオブジェクト
        /// </summary>
        protected AnimationControlManagerImpl animMan;

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="animMan">アニメーションマネージオブジェクト</param>
        public AnimationDoLogicImpl(AnimationControlManagerImpl animMan)
        {
            // Subclasses report animMan's LastError as their own after a failed DoAnimation.
            this.animMan = animMan;
        }

        /// <summary>
        /// ドゥアニメーションメソッド
        /// new実装
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public abstract bool DoAnimation(Control ctl);

        /// <summary>
        /// ラストエラー　プロパティ
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return this.lastError;
            }
        }
    }
}
