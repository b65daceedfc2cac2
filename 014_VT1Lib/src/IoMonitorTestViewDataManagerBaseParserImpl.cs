/*
 * Adds bit-digital element handling to a view-data-manager parser that other parsers extend. The
 * constructor registers ParseBitDig and ParseBitDigTest in parseElementTable under the element
 * names bitdig and bitdigtest. Both handlers depend on state that a subclass's Parse must set
 * first: util must be a VT1ParserUtil, and vdataMan and dataMan must hold the managers the util
 * fills. On success, each handler keeps the util's SynthesisObject and passes the same element on
 * to base.Parse.
 */
using System.Xml;

namespace VT1Lib
{
    public class IoMonitorTestViewDataManagerBaseParserImpl : MonitorTestViewDataManagerBaseParserImpl
    {
        /// <summary>
        /// 構築処理
        /// </summary>
        public IoMonitorTestViewDataManagerBaseParserImpl()
        {
            parseElementTable.Add("bitdig", new MEXE02CommonLib.ParseElement(ParseBitDig));
            parseElementTable.Add("bitdigtest", new MEXE02CommonLib.ParseElement(ParseBitDigTest));
        }

        /// <summary>
        /// ビットデジタルモニタ要素の解析を行います。
        /// </summary>
        /// <param name="element">ビットデジタルモニタ要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseBitDig(XmlElement element)
        {
            // The cast throws InvalidCastException unless the subclass put a VT1ParserUtil, or a
            // derived type, into util. On a false result, the util's own error code is copied, not
            // one from this class's range.
            if (!((VT1ParserUtil)util).ParseBitDig(element, vdataMan, dataMan))
            {
                lastError = util.LastError;
                return false;
            }
            synthesisObject = ((VT1ParserUtil)util).SynthesisObject;

            // The element goes to the base parser only after the util has handled it, so both
            // layers see the same element.
            return base.Parse(element);
        }

        /// <summary>
        /// ビットデジタルテストモニタ要素の解析を行います。
        /// </summary>
        /// <param name="element">ビットデジタルテストモニタ要素</param>
        /// <returns>
        /// 以下のいずれかの値が返ります。
        /// false = 失敗。<br/>
        /// true = 成功
        /// </returns>
        protected virtual bool ParseBitDigTest(XmlElement element)
        {
            if (!((VT1ParserUtil)util).ParseBitDigTest(element, vdataMan, dataMan))
            {
                lastError = util.LastError;
                return false;
            }
            synthesisObject = ((VT1ParserUtil)util).SynthesisObject;

            return base.Parse(element);
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private int GetLastError(int errorCode)
        {
            // Example: errorCode 290 (0x122) gives 0x18000000 + 0x01020000 + 0x122 = 0x19020122.
            return errorCode + 0x18000000 + 0x01020000;
        }

        /// <summary>
        /// 述語関係のエラーを設定します。
        /// </summary>
        /// <param name="errorCode">ERROR固有コード</param>
        /// <returns>エラーコードを返す</returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
