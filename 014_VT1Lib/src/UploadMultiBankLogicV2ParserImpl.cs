/*
 * Creates an UploadMultiBankLogicV2Impl bound to the protocol manager named by the element's
 * protocol attribute, or to the "ProtocolManager" property when that attribute is empty or
 * missing. It then hands the element to the base parser together with a MEXE02CommonLib
 * ParserUtil. No CheckSetLogic call follows, so a missing progress dialog is not reported by this
 * parser.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadMultiBankLogicV2Implのパーサ
    /// </summary>
    public class UploadMultiBankLogicV2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UploadMultiBankLogicV2ParserImpl() :base()
        {
        }
        /// <summary>
        /// 解析済みクラスを返す
        /// </summary>
        /// <returns>解析済みクラスの参照</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string protocol = element.GetAttribute("protocol");
            // protocol="" looks up "ProtocolManager", and protocol="X" looks up property "X".
            string protcolstr = protocol.Equals("") ? "ProtocolManager" : protocol;
            IProtocolManager prot = gm.GetProperty(protcolstr) as IProtocolManager;
            // A null property, or one that is not an IProtocolManager, gives error 393 before any
            // logic is created.
            if (prot == null)
            {
                SetLastError(393);
                return false;
            }
            synthesisObject = new UploadMultiBankLogicV2Impl(prot);
            util = new MEXE02CommonLib.ParserUtil(gm);
            return base.Parse(element);
        }
        /// <summary>
        /// エラーファイルエラーコードをlastErrorにセットする
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// エラーコードをエラーファイルのコードに変換する
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        /// <returns>エラーファイルエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // 393 becomes 393 + 402653184 + 58327040 = 460980617.
            return errorCode + 402653184 + 58327040;
        }
    }
}
