/*
 * Creates a CheckSystemLogic3V2Impl bound to the protocol manager and document in gm, and adds no
 * element handlers of its own.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 接続しているシステムかをチェックするパーサーです。
    /// </summary>
    public class CheckSystemLogic3V2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// パーサー情報を初期化します。
        /// </summary>
        public CheckSystemLogic3V2ParserImpl()
        {
        }

        /// <summary>
        /// 生成した合成オブジェクトを返す
        /// </summary>
        /// <returns>生成した合成オブジェクトを返します。</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// エレメント部の解析を行う。
        /// </summary>
        /// <param name="element">解析対象のエレメント部</param>
        /// <returns>true=解析成功 / false=解析失敗</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Fetched with as, so a missing property and one of another type both give null and
            // error 393, stored as 393 + 402653184 + 56754176 = 459407753.
            IProtocolManager protMan = gm.GetProperty("ProtocolManager") as IProtocolManager;

            if (protMan == null)
            {
                SetLastError(393);
                return false;
            }

            // A new logic object is made on each Parse.
            synthesisObject = new CheckSystemLogic3V2Impl(gm, protMan);

            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 56754176);
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
