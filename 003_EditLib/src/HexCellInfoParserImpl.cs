/*
 * Parses a hex cell element. Parse creates a new HexCellInfo bound to the parser's view manager
 * name, data manager and row controller, gives it the document's default tooltip wrapper if one
 * exists, and then lets the base cell parser fill it from the element. GetParseSynsesisObject
 * returns that cell.
 */
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// Hex テキストセル解析の実装を示すクラスです。
    /// </summary>
    public class HexCellInfoParserImpl : CellInfoParserBaseImpl
    {
        #region Hex テキストセル解析の実装のメンバ
        /// <summary>
        /// Hex テキストセルデータ構造体。
        /// </summary>
        protected HexCellInfo hexCellInfo;
        #endregion

        #region Hex テキストセル解析の実装のメソッド

        /// <summary>
        /// XMLの解析を行います。
        /// </summary>
        /// <param name="element">解析するXMLの要素</param>
        /// <returns>解析に成功した場合はtrue。それ以外はfalse。</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            hexCellInfo = new HexCellInfo(viewManagerName, editDataMan, rowCon);

            TextAutoWrapper defaultWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (defaultWrapper != null)
            {
                hexCellInfo.SetTextAutoWrapper(defaultWrapper);
            }
            // util is created again for this document on each Parse, before the base parse runs.
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// 解析結果のオブジェクトを取得します。
        /// </summary>
        /// <returns>解析結果のオブジェクト。</returns>
        public override object GetParseSynsesisObject()
        {
            return hexCellInfo;
        }

        /// <summary>
        /// エラーコードを取得する。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        /// <returns>エラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Error codes combine the raw code with the error severity and the hex parser's module
            // and function positions.
            int pos = (int)ModulePos.POS_EDITLIB + (int)FunctionPos.POS_HEXT;
            return errorCode + ((int)SeverityPos.Error) + pos;
        }

        /// <summary>
        /// エラーコードを設定する。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
