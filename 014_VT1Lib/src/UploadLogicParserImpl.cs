/*
 * Builds an UploadLogic from a configuration element and checks that it is complete. A "loadlogic"
 * element only creates the logic and passes the element to the base parser. An "uploadlogic"
 * element must also name a function (funcname) and a key (keyname), and the new logic is
 * registered with that function under the key before base parsing. In both cases a successful
 * parse is followed by CheckSetLogic, and on failure its error code is copied into this parser's
 * lastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadLogicParserImpl の概要の説明です。
    /// </summary>
    public class UploadLogicParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public UploadLogicParserImpl()
            : base()
        {
        }

        /// <summary>
        /// 解析メソッド
        /// </summary>
        /// <param name="element">タグ要素</param>
        /// <returns>終了状況</returns>
        public override bool Parse(XmlElement element)
        {
            bool ret = true;
            lastError = 0;
            if (element.Name != "loadlogic")
            {
                // Any element name other than these two gives error 289.
                if (element.Name != "uploadlogic")
                {
                    SetLastError(289);
                    return false;
                }
                IFunction fu = (IFunction)gm.GetFunction(element.GetAttribute("funcname"));
                // The function is looked up before the logic is created, so a missing function
                // (error 394) leaves synthesisObject unchanged.
                if (fu == null)
                {
                    SetLastError(394);
                    return false;
                }
                synthesisObject = new UploadLogic((IProtocolManager)gm.GetProperty("ProtocolManager"));
                string keyName = element.GetAttribute("keyname");
                // GetAttribute returns an empty string for a missing attribute, so both an absent
                // and an empty keyname give error 290.
                if (keyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // The logic is registered before base.Parse runs, so the function still holds it
                // even if later parsing fails.
                ret = ((IAddLogic)fu).AddLogic(keyName, synthesisObject);
                if (!ret)
                {
                    SetLastError(800);
                    return false;
                }
                util = new VT1ParserUtil(gm);
                ret = base.Parse(element);
            }
            else
            {
                IProtocolManager prot = (IProtocolManager)gm.GetProperty("ProtocolManager");
                synthesisObject = new UploadLogic(prot);
                util = new VT1ParserUtil(gm);
                ret = base.Parse(element);
            }
            if (ret)
            {
                // CheckSetLogic fails when no UploadProgressDialog was registered with the logic
                // during parsing.
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
                }
            }

            return ret;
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
        /// エラーコードをエラーファイルのコードに変換する
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        /// <returns>エラーファイルエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // 289 becomes 289 + 402653184 + 9371648 = 412025121.
            return errorCode + 402653184 + 9371648;
        }

        /// <summary>
        /// エラーファイルエラーコードをlastErrorにセットする
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
