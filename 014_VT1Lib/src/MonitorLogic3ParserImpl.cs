/*
 * Creates a MonitorLogic3Impl from an XML element and then lets MonitorLogicBaseParserImpl parse
 * the rest. Parse requires the axisbankman and axis attributes. It looks up the axis bank manager
 * and the "ProtocolManager" property in gm, then builds the logic object for that axis number
 * before calling the base parse.
 */
using System;
using MEXE02CommonLib;
using System.Xml;


namespace VT1Lib
{
    public class MonitorLogic3ParserImpl : MonitorLogicBaseParserImpl
    {
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public MonitorLogic3ParserImpl()
        {
        }

        /// <summary>
        /// 指定されたXML要素を解析します。
        /// </summary>
        /// <param name="element">解析するXML要素オブジェクト</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {
            /* 最終エラーを初期化する */
            lastError = 0;

            /* 各種パラメータを取得 */
            string axisBankManName;
            string strAxis;
            axisBankManName = element.GetAttribute("axisbankman");
            strAxis = element.GetAttribute("axis");

            /* 各種パラメータをチェックする */
            if (axisBankManName.Equals("") || strAxis.Equals(""))
            {
                // A missing attribute returns false before any object is created.
                SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                return false;
            }

            // The result is null if the property is not an AxisBankInfoManagerImpl.
            AxisBankInfoManagerImpl axisBankMan = gm.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;

            // int.Parse throws on a non-numeric axis, e.g. "A", and nothing here catches it, so
            // the exception leaves Parse.
            int axis = int.Parse(strAxis);

            /* 合成オブジェクトを作成する */
            synthesisObject = new MonitorLogic3Impl((IProtocolManager)gm.GetProperty("ProtocolManager"), axisBankMan, axis);

            // Set before the base parse runs.
            util = new VT1ParserUtil(gm);

            /* 親クラスの解析メソッドを呼びます */
            return base.Parse(element);
        }

        /// <summary>
        /// モジュール内で発生するエラーコードを返します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>モジュールで発生するエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this parser's two fixed offsets to the local code.
            return errorCode + 402653184 + 62783488;
        }

        /// <summary>
        /// エラーコードを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
