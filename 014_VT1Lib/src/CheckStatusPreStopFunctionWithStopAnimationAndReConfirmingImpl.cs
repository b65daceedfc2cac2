/*
 * Decides, before a stop operation, whether the stop may go ahead, by checking the servo status
 * and asking the user up to two Yes/No questions. It acts only when the online mode manager's
 * current mode name equals chkModeName; otherwise DoFunction lets the stop proceed untouched. The
 * animation logic must be added through AddLogic before DoFunction runs, and CheckSetLogic
 * verifies this after parsing. Message codes arrive through AddConfirmingMessageCode under two
 * fixed keys, and control names through AddControlName, which refuses duplicates.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ストップ時の前処理「サーボ状態チェック」でストップ動作確認付きの関数クラス
    /// </summary>
    public class CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingImpl : PreStopFunctionCheckStatusImpl, IFunctionPrm, IFunction, IAddLogic, ILastError, IConfirmingMessageCode2
    {
        /// <summary>
        /// ボタンハンドラから渡されるコントロールの名前
        /// </summary>
        protected string partsname;  // コントロールの名前
        /// <summary>
        /// ユーザーに選択を促すメッセージのメッセージコード1
        /// </summary>
        protected int confirmingMessage1;  // 停止確認メッセージコード1
        /// <summary>
        /// ユーザーに選択を促すメッセージのメッセージコードキー1
        /// </summary>
        protected const string CONFIRM_KEY1 = "StatusMessage";
        /// <summary>
        /// ユーザーに選択を促すメッセージのメッセージコード2
        /// </summary>
        protected int confirmingMessage2;  // 停止確認メッセージコード2
        /// <summary>
        /// ユーザーに選択を促すメッセージのメッセージコードキー2
        /// </summary>
        protected const string CONFIRM_KEY2 = "StopMessage";
        /// <summary>
        /// 停止確認アニメーションを管理するクラスのインスタンス
        /// </summary>
        protected AnimationDoLogicImpl animLgc;  // サーボ停止アニメーション処理

        /// <summary>
        /// このロジックを使用する「コントロールの名前」のリスト
        /// </summary>
        protected List<string> partsListName = new List<string>();  // IDのリスト
        /// <summary>
        /// コントロールの操作対象を判別するユーティリティクラスのインスタンス
        /// </summary>
        protected ControlOperationUtil util = new ControlOperationUtil();

        /// <summary>
        /// CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingImplクラスのコンストラクタ
        /// </summary>
        /// <param name="onlinemodeman">オンラインモードを管理するクラスのインスタンス</param>
        public CheckStatusPreStopFunctionWithStopAnimationAndReConfirmingImpl(IOnlineModeManager onlinemodeman)
            : base(onlinemodeman)
        {
        }

        /// <summary>
        /// メッセージボックスのパラメータ(ユーザーに選択を促すメッセージコード)を セットする。
        /// </summary>
        public int ConfirmingMessageCode
        {
            // Stores into the base class field confirmingMessageCode; DoFunction reads
            // confirmingMessage1 and confirmingMessage2 instead, which only
            // AddConfirmingMessageCode sets.
            set
            {
                // メッセージボックスのパラメータをセット
                confirmingMessageCode = value;
            }
        }

        /// <summary>
        /// 機能を実行する
        /// </summary>
        /// <param name="ctl">呼び出し元コントロールのハンドラ</param>
        /// <returns>true=成功 / false=失敗</returns>
        public virtual bool DoFunction(Control ctl)
        {
            //オフラインならば、ストップ完了動作アニメーションを行わない

            if (onlineModeMan.CurrentModeName == null || onlineModeMan.CurrentModeName != chkModeName)
            {
                // A null mode name, or any mode other than chkModeName, allows the stop without a
                // dialog, a command write or an animation.
                return true;
            }

            // サーボ状態をチェックする
            if (statusCheckLogic.IsStatusOk)
            {
                // 待合せ状態なら停止確認不要

                // メッセージ2
                if (errMesManager.SetError(confirmingMessage2, MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;

                // Reached when the status was already OK and the second question was not answered
                // No.
                return true;
            }

            //サーボ状態がOKでないなら

            // 状態ステータスをTargetNotReady確認。
            DialogResult resMes = errMesManager.SetError(confirmingMessage1, MessageBoxButtons.YesNo);

            // Yes sends the servo-off command, plays the animation and asks the second question;
            // Abort sends only the command; any other answer, such as No, returns false and stops
            // the sequence.
            if (resMes == DialogResult.Yes)
            {
                // はい（Action実行のみ）

                if (!onlineModeMan.IsOnline)
                {
                    // When not online, a Yes answer allows the stop without sending the command or
                    // asking the second question.
                    return true;
                }

                // サーボOFF
                cmdWriteLogic.WriteCmd();

                // animLgc must be set here, which CheckSetLogic ensures by failing with 805 when
                // it is null.
                animLgc.DoAnimation(ctl);

                // 待合せ状態の確認
                bool isWaitOk = statusCheckLogic.IsStatusWaitOk;

                // メッセージ2
                if (errMesManager.SetError(confirmingMessage2, MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;

                // Returns true only when the second question is not answered No.
                return true;
            }
            else if (resMes == DialogResult.Abort)
            {
                // ウォーニング（Actionのみ実行（アニメなし））

                // サーボOFF
                cmdWriteLogic.WriteCmd();

                // 待合せ状態の確認
                bool isWaitOk = statusCheckLogic.IsStatusWaitOk;

                // This branch is taken only when SetError returns Abort, and it allows the stop
                // without the animation or the second question.
                return true;
            }
            // キャンセル
            else
            {
                // これ以上進めない
                return false;
            }

        }

        /// <summary>
        /// コントロールの名前の追加
        /// </summary>
        /// <param name="name">コントロールの名前</param>
        /// <returns>true=成功 / false=失敗</returns>
        public virtual bool AddControlName(string name)
        {
            // List<string>.Contains compares ordinally and case-sensitively, so names that differ
            // only in case are both accepted.
            if (partsListName.Contains(name))
            {
                // 801 is stored as 801 + 402653184 + 54853632 = 457507617.
                SetLastError(801); // 名前重複
                return false;
            }

            partsListName.Add(name);

            return true;
        }

        /// <summary>
        /// サブロジックオブジェクトをセット
        /// </summary>
        /// <param name="key">呼び出し側が使用するキー</param>
        /// <param name="o">セットするサブロジックオブジェクト(List<>だったら返還してからセット)</param>
        /// <returns>処理結果 true:成功/false:失敗</returns>
        public override bool AddLogic(string key, object o)
        {
            // 停止確認アニメーション
            if (o is AnimationDoLogicImpl)
            {
                // Any AnimationDoLogicImpl is taken whatever the key, and a later one replaces an
                // earlier one; all other objects go to the base class.
                animLgc = (AnimationDoLogicImpl)o;
                return true;
            }

            return base.AddLogic(key, o);
        }

        /// <summary>
        /// サブロジックオブジェクトをセットされているかどうかを確認する。（設定されていなければfalse）
        /// </summary>
        /// <returns>true:セットされている/false:セットされていない</returns>
        public override bool CheckSetLogic()
        {
            // サブロジックオブジェクトがセットされているかどうかを確認する。（設定されていなければfalse）

            if (animLgc == null)
            {
                SetLastError(805);
                return false;
            }

            // The animation check runs first, so a missing animation reports 805 before the base
            // class checks anything.
            return base.CheckSetLogic();
        }



        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 54853632);
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }



        #region IConfirmingMessageCode2 メンバ

        public bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            // Keys must match StatusMessage or StopMessage exactly; setting a key again overwrites
            // its code, and any other key returns false with error 801.
            if (messageKey == CONFIRM_KEY1)
            {
                confirmingMessage1 = messageCode;
            }
            else if (messageKey == CONFIRM_KEY2)
            {
                confirmingMessage2 = messageCode;
            }
            else
            {
                SetLastError(801); // 名前重複
                return false;
            }

            return true;
        }

        #endregion
    }
}
