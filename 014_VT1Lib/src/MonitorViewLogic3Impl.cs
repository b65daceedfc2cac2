/*
 * View logic that reads a command key's value, converts it with the mechanical-spec view manager's
 * Doc2View using the formula set through MecCalc, and formats it. The result plus the unit text
 * are written into a WinForms control's Text. The view manager is fetched lazily from the document
 * on the first conversion, and Update uses it for the unit only after that conversion has
 * succeeded.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// 監視ビューロジッククラス3
    /// </summary>
    public class MonitorViewLogic3Impl : MonitorViewLogic
    {
        // モニタ表示タグの実ドキュメントを保持するホルダー変数
        protected IDocument doc = null;

        //メカスペックビューマネージャのホルダー変数
        protected IMechaSpecViewManager mechViewMan = null;

        // 換算メソッド
        protected MEC_CALC mecCalc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="dataMan">トークン無しのデータマネージャー</param>
        /// <param name="doc">ドキュメントのインスタンス</param>
        public MonitorViewLogic3Impl(String cmdKey, CmdDataManagerImpl dataMan, IDocument doc)
            : base(cmdKey, dataMan)
        {
            // The document is stored for the later lazy lookup of "MechaSpecViewManager".
            this.doc = doc;
        }

        /// <summary>
        /// 画面更新メソッド
        /// </summary>
        /// <param name="ctrl">対象制御オブジェクト</param>
        /// <returns>true：成功、false：失敗</returns>
        public override bool Update(object ctrl)
        {
            // エラー値の初期化
            lastError = 0;

            // コマンドキーと参照するデータマネージャーから値を取得する
            int value = dataMan.GetValue(cmdKey);
            // 最終エラーがあったとき
            if (dataMan.LastError != 0)
            {
                // 最終エラーを設定し、falseで返す
                lastError = dataMan.LastError;
                // The data manager's own error code is copied unchanged.
                return false;
            }

            // データを属性値などに合わせて変換する
            String msg = ChangeValueString(ConvertToViewData(value));
            // 最終エラーがあったとき
            if (lastError != 0)
            {
                // falseで返す
                return false;
            }

            // 対象制御オブジェクトで解釈してあるControl型にキャストして文字列を置き換える
            ((Control)ctrl).Text = msg + mechViewMan.ReplaceWordRegex(unit);

            // Reached only when both the read and the conversion left no error; ctrl must be a
            // Control, or the cast throws.
            return true;
        }

        /// <summary>
        /// 文字列変換メソッド
        /// </summary>
        /// <param name="val">登録されているコマンドキーから得たデータ</param>
        /// <returns>処理結果</returns>
        protected override String ConvertToViewData(int val)
        {
            // Stays empty on any failure; callers detect failure through lastError, not the
            // string.
            String result = "";
            try
            {
                // メカスペックビューマネージャが未初期化のとき
                if (mechViewMan == null)
                {
                    // ドキュメントからメカスペックビューマネージャを取得する
                    mechViewMan = doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
                }

                // 単位が所要している換算を行い、表示文字列を生成する
                Nullable<decimal> calval = mechViewMan.Doc2View((decimal)val, mecCalc);
                // A null from Doc2View is turned into an exception so it takes the same 2562 path
                // as other failures.
                if (calval.HasValue == false)
                {
                    throw new Exception();
                }

                // 表示用の文字列変換
                result = mechViewMan.StringFormat(calval.Value, null);
            }
            catch 
            {
                // The prefix is 0x1A500000; 2562 (0xA02) becomes 0x1A500A02.
                SetLastError(2562);
            }
            return result;
        }

        // xmlファイルから単位を変換する計算式を保持する
        /// <summary>
        /// 換算式設定プロパティ
        /// </summary>
        public virtual string MecCalc
        {
            // The text must name a MEC_CALC member exactly, because Enum.Parse here is
            // case-sensitive. An unknown name or null sets 864, and mecCalc keeps its previous
            // value.
            set
            {
                try
                {
                    lastError = 0;
                    // enum型を取得
                    Type enumType = typeof(MEC_CALC);
                    // settingデータから取得した換算式情報をもとに、enum型の値をセットする
                    mecCalc = (MEC_CALC)(Enum.Parse(enumType, value));
                }
                catch
                {
                    SetLastError(864);
                }
            }
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // Composes this class's codes with prefix 0x1A500000.
            return errorCode + 0x18000000 + 0x02500000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
