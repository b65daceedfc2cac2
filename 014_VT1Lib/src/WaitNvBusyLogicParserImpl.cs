/*
 * Builds a WaitNvBusyLogicImpl from XML. Parse checks the keyname attribute, creates the logic
 * around the document's protocol manager, and passes the element to VT1ParserImpl. This parser's
 * ParseSingleReadCommand also gives the logic its status command. ParseVersionControl registers
 * the logic with a named VersionControl and copies that object's protocol version.
 * ParseSingleReadCommand and ParseVersionControl both cast synthesisObject, so they only work
 * after Parse has created it.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class WaitNvBusyLogicParserImpl : VT1ParserImpl
    {
        public WaitNvBusyLogicParserImpl()
        {
            parseElementTable.Add("versioncontrol",
                                    new ParseElement(ParseVersionControl));
        }

        public override bool Parse(XmlElement element)
        {
            try
            {
                string keyName = element.GetAttribute("keyname");
                // An absent or empty keyname fails before lastError is cleared. The code set here
                // is then what the caller sees.
                if (keyName.Equals(""))
                {
                    SetLastError((int)ProtocolManagerErrorNo.XMLParameterError); // XMLパラメータ不正変換エラー
                    return false;
                }

                lastError = 0;

                // DevBoxプロトコルマネージャオブジェクトの取得
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                synthesisObject = new WaitNvBusyLogicImpl(protMan);
                util = new VT1ParserUtil(gm);

                return base.Parse(element); // 単発コマンド解析
            }
            catch
            {
                // Any exception from the property lookup, construction or base parsing is reported
                // as LogicManagerErrorNo.xmlParameterErr. This differs from the
                // ProtocolManagerErrorNo codes used elsewhere in this class.
                SetLastError((int)LogicManagerErrorNo.xmlParameterErr);  // XMLパラメータ不正変換エラー
                return false;
            }
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        // 単発コマンド解析処理
        protected override bool ParseSingleReadCommand(XmlElement element)
        {
            try
            {
                // DevBoxドキュメントよりプロトコルマネージャ取得
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // The protocol manager is fetched again here, not kept from Parse. The util's
                // error code is kept on failure.
                bool ret = ((VT1ParserUtil)util).ParseSingleReadCommand(element, protMan);
                if (ret == false)
                {
                    lastError = util.LastError;
                }

                // The "commandky" attribute is read under that exact spelling. It is applied even
                // when the command parse failed, and an absent attribute gives "".
                string cmd = element.GetAttribute("commandky");
                ((WaitNvBusyLogicImpl)synthesisObject).SetCommandKey(cmd);

                return ret;
            }
            catch
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError); // XMLパラメータ不正変換エラー
                return false;
            }
        }
        //バージョン管理データ解析処理
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                    return false;
                }

                // 参照バージョン管理オブジェクトの取得
                VersionControl VersionControl = (VersionControl)gm.GetProperty(name);

                // プロトコルバージョン管理リストにバージョン管理オブジェクトを追加
                bool ret = VersionControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                // On failure the error code is taken from the logic object, not from the
                // VersionControl.
                if (!ret)
                {
                    lastError = ((IProtocolVersion)synthesisObject).LastError;
                }

                ((IProtocolVersion)synthesisObject).ProtocolVersion = VersionControl.ProtocolVersion;
                // ProtocolVersion has already been copied at this point, whether or not the
                // registration succeeded.
                return ret;
            }
            catch
            {
                // A missing or wrongly typed VersionControl property ends here as an
                // XMLParameterError.
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x1BD90001.
            int fixErrorCode = errorCode + (6 << 26)
                                        + (985 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
