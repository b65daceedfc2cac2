/*
 * Builds a CheckSystemLogic2V2Impl from an XML element, using the protocol manager and document
 * held in gm. General command elements supply the search command keys in document order, and
 * CheckSystem reads them by index, so the order of these elements matters. A versioncontrol child
 * registers the logic with a VersionControl object and gives it that object's protocol version. A
 * regkey child names the registry value that turns on the SID1 comparison. Errors raised by the
 * helper or the logic are copied unchanged; this parser's own errors are offset through
 * SetLastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CheckSystemLogic2V2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// プロトコルマネージャのインスタンスを保存しておくための領域です。
        /// </summary>
        protected IProtocolManager protMan = null;

        /// <summary>
        /// 接続しているシステムかをチェックするパーサーです。
        /// </summary>
        public CheckSystemLogic2V2ParserImpl()
        {
            // Each versioncontrol child goes to ParseVersionControl and each regkey child to
            // ParseRegKey.
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            parseElementTable.Add("regkey", new ParseElement(ParseRegKey));

        }
        /// <summary>
        /// エレメント部の解析を行う。
        /// </summary>
        /// <param name="element">解析対象のエレメント部</param>
        /// <returns>true=解析成功 / false=解析失敗</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // The property is cast directly, so a value of another type throws; a null result is
            // passed to the logic constructor as is.
            protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            synthesisObject = new CheckSystemLogic2V2Impl(gm, protMan);

            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }
        /// <summary>
        /// 生成した合成オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 汎用コマンドの解析
        /// </summary>
        /// <param name="element">解析するエレメント</param>
        /// <returns>解析結果 true=解析成功 / false=解析失敗</returns>
        protected override bool ParseGeneralCommand(XmlElement element)
        {
            try
            {
                // The attribute is read under the name commandky; an empty value gives error 290.
                string key = element.GetAttribute("commandky");

                if (key.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CheckSystemLogic2V2Impl)synthesisObject).AddSearchCommandKey(key);

                // The key is appended before the helper parses the element, so it stays in the
                // search list even if this call fails.
                bool rc = ((VT1ParserUtil)util).ParseGeneralCommand(element, protMan);

                if (!rc)
                    lastError = util.LastError;

                return rc;
            }
            catch
            {
                // Any exception, such as a failed cast of synthesisObject or util, is reported as
                // 290 + 402653184 + 40960000 = 443613474.
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// バージョン制御の解析
        /// </summary>
        /// <param name="element">バージョン制御エレメント</param>
        /// <returns>解析結果 true=解析成功 / false=解析失敗</returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");

                if (name.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // A missing property gives null, and the call below then throws and ends in the
                // catch with error 290.
                VersionControl version = (VersionControl)gm.GetProperty(name);

                // When registration fails, the logic's LastError is copied, but the protocol
                // version and VersionControl are still assigned before false is returned.
                bool rc = version.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (! rc)
                    lastError = ((ILastError)(IProtocolVersion)synthesisObject).LastError;

                ((IProtocolVersion)synthesisObject).ProtocolVersion = version.ProtocolVersion;

                ((CheckSystemLogic2V2Impl)synthesisObject).VersionControl = version;

                // ProtocolVersion is copied once, at parse time, and the stored VersionControl
                // lets CheckSystem reset the protocol version after a failure.
                return rc;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// 汎用コマンド2の解析
        /// </summary>
        /// <param name="element">解析するエレメント</param>
        /// <returns>解析結果 true=解析成功 / false=解析失敗</returns>
        protected override bool ParseGeneralCommand2(XmlElement element)
        {
            try
            {
                string key = element.GetAttribute("commandky"); 

                if (key.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CheckSystemLogic2V2Impl)synthesisObject).AddSearchCommandKey(key);

                // Same order as ParseGeneralCommand: the key joins the search list first, then the
                // helper's ParseGeneralCommand2 parses the element.
                bool rc = ((VT1ParserUtil)util).ParseGeneralCommand2(element, protMan);

                if (!rc)
                    lastError = util.LastError;

                return rc;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// レジストリキーの解析
        /// </summary>
        /// <param name="element">解析するエレメント部。</param>
        /// <returns>true=解析成功/false=解析失敗],lastErrorにエラーコードがセットされている。</returns>
        protected virtual bool ParseRegKey(XmlElement element)
        {

            // 判別するレジストリキー名
            string registryKeyName = element.GetAttribute("name");

            // Only emptiness is checked; the name is stored as is and read under ComOption during
            // CheckSystem.
            if (registryKeyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // 判別するレジストリキー名登録
            ((CheckSystemLogic2V2Impl)synthesisObject).SetRegKey(registryKeyName);

            return true;

        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 40960000);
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
