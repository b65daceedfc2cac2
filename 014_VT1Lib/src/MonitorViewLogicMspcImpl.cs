/*
 * Converts a monitor value to display text through a MechaSpecViewManager, using the calculation
 * type given at construction. The manager is fetched from the document on first use and kept for
 * later conversions.
 */
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
  /// <summary>
  /// 画面表示ロジック(MSPC変換)クラス
  /// </summary>
  /// <remarks>画面表示ロジック(MSPC変換)を行うクラスです。</remarks>
    public class MonitorViewLogicMspcImpl : MonitorViewLogic
    {
        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected IDocument doc;
        /// <summary>
        /// MSCPCALC
        /// </summary>
        protected MEC_CALC CalcType;
        /// <summary>
        /// MSPC属性オブジェクト
        /// </summary>
        protected MechaSpecViewManager msViewMngr;

        /// <summary>
        /// 画面表示ロジック(MSPC変換)クラスのコンストラクタ
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="dataMan">データマネージャ</param>
        /// <param name="doc">ドキュメントオブジェクト</param>
        /// <param name="calcType">MSPCALC</param>
        public MonitorViewLogicMspcImpl(string cmdKey, CmdDataManagerImpl dataMan, IDocument doc, MEC_CALC calcType)
          : base(cmdKey, dataMan)
        {
          this.doc = doc;
          CalcType = calcType;
        }


        /// <summary>
        /// Example: with no manager in the document, val 12 returns "12" and sets ERROR_58307. With
        /// a manager, a null Doc2View result returns "" with the same error; otherwise the
        /// decimal's text is returned.
        /// </summary>
        protected override string ConvertToViewData(int val)
        {
            string viewData = "";
            if (msViewMngr == null)
            {
                // The lookup is retried on each call until it succeeds, since the field stays null
                // after a miss.
                msViewMngr = (MechaSpecViewManager)doc.GetProperty("MechaSpecViewManager");
                if (msViewMngr == null)
                {
                    SetLastError((int)MonitorViewErrorCode.ERROR_58307_VIEWDATA_INVALID);
                    return val.ToString();
                }
            }
            // val is widened to decimal without loss, and CalcType picks the conversion.
            decimal? ret = msViewMngr.Doc2View((decimal)val, CalcType);
            if (ret != null)
                viewData = ret.ToString();
            else
                SetLastError((int)MonitorViewErrorCode.ERROR_58307_VIEWDATA_INVALID);
            return viewData;
        }


        #region private メソッド
        private int GetLastError( int errorCode )
        {
            return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.LOGIC_MONITORVIEW );
        }
        private void SetLastError( int errorCode )
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
