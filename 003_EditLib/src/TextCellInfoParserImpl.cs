/*
 * Builds one TextCellInfo for each parsed element from the viewManagerName, editDataMan and rowCon
 * fields, gives it the document's default tooltip wrapper when one is stored, and then lets the
 * base class parse the element into it. GetParseSynsesisObject hands back the instance from the
 * latest Parse call, so Parse must run first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// String用のCellInfoパーサー
    /// </summary>
    public class TextCellInfoParserImpl : CellInfoParserBaseImpl
    {

        #region フィールド
        /// <summary>
        /// TextCellInfoのインスタンス
        /// </summary>
        protected TextCellInfo textCellInfo;
        #endregion

        /// <summary>
        /// パーサーのコンストラクタ。
        /// </summary>
        public TextCellInfoParserImpl()
        {
        }


        #region 解析メソッド

        /// <summary>
        /// 要素の解析を行う。
        /// 親要素から委譲されて呼び出される。
        /// </summary>
        /// <param name="element">解析する要素</param>
        /// <returns>成功の場合、true。失敗の場合、false。</returns>
        override public Boolean Parse(XmlElement element)
        {
            lastError = 0;

            textCellInfo = new TextCellInfo(viewManagerName, editDataMan, rowCon);
            // The as cast gives null when the property is absent or of another type, and the
            // wrapper is then skipped.
            TextAutoWrapper toolTipAutoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (toolTipAutoWrapper != null)
            {
                textCellInfo.SetTextAutoWrapper(toolTipAutoWrapper);
            }
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// 要素の統合結果を渡す
        /// </summary>
        /// <returns>
        /// 要素の統合結果（ICellInfoインタフェース）
        /// </returns>
        override public object GetParseSynsesisObject()
        {
            return textCellInfo;
        }
        #endregion

        #region エラー処理
        /// <summary>
        /// 編集コントロール用パーサークラスエラーコードに置き換える。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Same scheme as the cell class: raw code plus library base plus this parser's base.
            return (errorCode
                    + (int)MEXE02ErrorType.MEXE02EditLib
                    + (int)EditLibErrorCode.TextCellInfoParserImpl);
        }

        /// <summary>
        /// エラーを設定する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
