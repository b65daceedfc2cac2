using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// MechaSpecCalcNonCalc:機構計算の計算の初期化クラス。
    /// 数値判定実施後に、判定結果値を補正しない機構計算用。
    /// </summary>
    public class MechaSpecCalcNonCalc : IMechaSpecCalc, ILastError
    {
        public MechaSpecCalcNonCalc()
        {
            // A new instance always starts with LastError equal to ERR_NONE.
            ClearError();
        }

        /// <summary>
        /// 単位変換倍率
        /// </summary>
        public virtual decimal Magnification { get; set; }

        /// <summary>
        /// 物理値 → 画面表示値の機構変換をします。
        /// </summary>
        /// <param name="val">変換対象物理値</param>
        /// <param name="param">機構計算に利用する変数群</param>
        /// <returns>変換結果</returns>
        public virtual decimal? Doc2View(decimal val, MechaSpecViewParam param)
        {
            // The mechanism parameters are ignored and the value is only scaled, e.g. 5 with
            // Magnification 10 gives 50.
            return (val * Magnification);
        }

        /// <summary>
        /// 物理値 → 画面表示値の機構変換をします。
        /// </summary>
        /// <param name="val">変換対象物理値</param>
        /// <param name="param">機構計算に利用する変数群</param>
        /// <returns>変換結果</returns>
        public virtual decimal? Doc2View(decimal val, decimal param)
        {
            return (val * Magnification);
        }

        /// <summary>
        /// 画面表示値 → 物理値の機構変換をします。
        /// </summary>
        /// <param name="val">変換対象物理値</param>
        /// <param name="param">機構計算に利用する変数群</param>
        /// <returns>変換結果</returns>
        public virtual decimal? View2Doc(decimal val, MechaSpecViewParam param)
        {
            // Reverses Doc2View by division, so a Magnification of 0 throws DivideByZeroException
            // instead of returning null.
            return (val / Magnification);
        }

        /// <summary>
        /// 画面表示値 → 物理値の機構変換をします。
        /// </summary>
        /// <param name="val">変換対象物理値</param>
        /// <param name="param">機構計算に利用する変数群</param>
        /// <returns>変換結果</returns>
        public virtual decimal? View2Doc(decimal val, decimal param)
        {
            return (val / Magnification);
        }

        #region エラー（ILastError）
        /// <summary>
        /// 最終エラー情報
        /// </summary>
        public int LastError { get; protected set; }
        /// <summary>
        /// エラー情報をクリアする
        /// </summary>
        public virtual void ClearError()
        {
            LastError = (int)SatError.ERR_NONE;
        }
        /// <summary>
        /// エラーコードを見て、所属クラスの番地をオフセットします
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        /// <returns>オブジェクトのエラーコード番地の開始</returns>
        private int GetLastError(int errorCode)
        {
            // This class uses its own offset, so its codes differ from other classes' codes for
            // the same input.
            return (errorCode + 402653184 + 45744128);
        }

        /// <summary>
        /// 指定されたエラーコードを確認して、オブジェクトのエラーコード番地に指定して、オブジェクトのLastErrorプロパティを変更します。
        /// </summary>
        /// <param name="errorCode">設定するエラーコードを指定します。</param>
        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

        #endregion ILastError メンバ
    }
}
