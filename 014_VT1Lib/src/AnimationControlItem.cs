using System.Windows.Forms;

using MEXE02CommonLib;


namespace VT1Lib
{
    /// <summary>
    /// アニメーション項目テーブルのアイテムクラス
    /// </summary>
    public class AnimationControlItem
    {

        /// <summary>
        /// アニメーション名
        /// </summary>
        protected string animatorName;

        /// <summary>
        /// アニメーションコントロールオブジェクト
        /// </summary>
        protected Control animator;

        /// <summary>
        /// コミュニケーションオブジェクト 
        /// コントロール
        /// </summary>
        protected object communicator;

        /// <summary>
        /// アニメーション実行中のフラグ
        /// </summary>
        protected bool isAnimMove;

        /// <summary>
        /// VT制御用ユーティリティクラス
        /// </summary>
        private ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// 引数 アニメーション名付きコンストラクタ
        /// 初期化処理
        /// フィールドを初期化する
        /// </summary>
        /// <param name="animatorName">アニメーション名</param>
        /// <param name="communicator">コミュニケーションオブジェクト</param>
        public AnimationControlItem(string animatorName, object communicator)
        {
            // The control is not stored here; GetAnimator finds it by name later.
            this.animatorName = animatorName;
            this.communicator = communicator;
        }

        /// <summary>
        /// アニメーションコントロールプロパティ
        /// </summary>
        public bool IsAnimMove
        {
            get
            {
                return this.isAnimMove;
            }
            set
            {
                this.isAnimMove = value;
            }
        }

        /// <summary>
        /// 引数 アニメコントロールオブジェクト
        /// コンストラクタ
        /// 初期化処理
        /// フィールドを初期化する
        /// </summary>
        /// <param name="animator">アニメコントロールオブジェクト</param>
        /// <param name="communicator">コミュニケーションオブジェクト</param>
        public AnimationControlItem(Control animator, object communicator)
        {
            // The name is taken from the control, so the control must not be null.
            this.animatorName = animator.Name;
            this.animator = animator;
            this.communicator = communicator;
        }

        /// <summary>
        /// 引数付き
        /// アニメコントロール名
        /// コンストラクタ
        /// 初期化処理
        /// フィールドを初期化する
        /// </summary>
        /// <param name="animatorName">アニメーション名</param>
        public AnimationControlItem(string animatorName)
        {
            this.animatorName = animatorName;
        }

        /// <summary>
        /// コミュニケーションオブジェクト取得処理
        /// </summary>
        /// <param name="animatorName">アニメーション名</param>
        public object GetCommunicator(string animatorName)
        {
            // The argument is ignored; the result depends only on whether the stored name still
            // equals the animator's current Name. animator must already be set, or this throws an
            // exception.
            if (this.animatorName == this.animator.Name)
            {
                return this.communicator;
            }
            return null;
        }

        /// <summary>
        /// コミュニケーションオブジェクト取得処理
        /// </summary>
        public object GetCommunicator()
        {
            return this.communicator;
        }

        /// <summary>
        /// アニメーションコントロール名取得処理
        /// </summary>
        /// <param name="communicator">ユーティリティクラスメソッド</param>
        public string GetAnimatorName(object communicator)
        {
            // Compares by reference, so only the exact communicator instance returns the name; any
            // other instance, including null when one is set, gets null.
            if (communicator != this.communicator)
            {
                return null;
            }
            return this.animatorName;
        }

        /// <summary>
        /// アニメーションコントロール名取得処理
        /// </summary>
        public string GetAnimatorName()
        {
            return this.animatorName;
        }

        /// <summary>
        /// アニメーションコントロールオブジェクト取得処理
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        public Control GetAnimator(Control ctl)
        {
            // The control is resolved by name on first use and then cached, so later calls ignore
            // ctl.
            if (this.animator == null)
            {
                this.animator = this.util.SearchControlParent(ctl, this.animatorName);
            }
            return this.animator;
        }

        /// <summary>
        /// アニメーションコントロールオブジェクト取得処理
        /// </summary>
        /// <param name="ctl">コントロールオブジェクト</param>
        /// <param name="animatorName">アニメーション名</param>
        public Control GetAnimator(Control ctl, string animatorName)
        {
            // A name mismatch returns null without resolving or caching anything.
            if (this.animatorName != animatorName)
            {
                return null;
            }
            if (this.animator == null)
            {
                this.animator = this.util.SearchControlParent(ctl, this.animatorName);
            }
            return this.animator;
        }

        /// <summary>
        /// コミュニケーションオブジェクト セッター
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        public virtual void SetCommunicator(object obj)
        {
            this.communicator = obj;
        }
    }
}
