/*
 * Builds a WaitNvBusyLogicV2Impl from XML. Parse checks the keyname attribute, creates the logic
 * around the document's protocol manager, and passes the element to VT1ParserImpl.
 * ParseVersionControl registers the logic with a named VersionControl and copies that object's
 * protocol version. Unlike WaitNvBusyLogicParserImpl, this class does not override
 * ParseSingleReadCommand, so no status command key is set on the logic here.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class WaitNvBusyLogicV2ParserImpl : VT1ParserImpl
    {
        public WaitNvBusyLogicV2ParserImpl()
        {
            // Adds "versioncontrol" to the inherited element handlers. The handler casts
            // synthesisObject, so it needs Parse to have created the logic.
            parseElementTable.Add("versioncontrol",
                                    new ParseElement(ParseVersionControl));
        }

        public override bool Parse(XmlElement element)
        {
            try
            {
                string keyName = element.GetAttribute("keyname");
                // An absent or empty keyname fails before lastError is cleared.
                if (keyName.Equals(""))
                {
                    SetLastError((int)ProtocolManagerErrorNo.XMLParameterError); // XMLパラメータ不正変換エラー
                    return false;
                }

                lastError = 0;

                // DevBoxプロトコルマネージャオブジェクトの取得
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                // The protocol manager comes from gm, the document held by VT1ParserImpl. A null
                // property is passed to the constructor unchecked.
                synthesisObject = new WaitNvBusyLogicV2Impl(protMan);
                util = new VT1ParserUtil(gm);

                return base.Parse(element); // 単発コマンド解析
            }
            catch
            {
                // All exceptions here map to LogicManagerErrorNo.xmlParameterErr.
                SetLastError((int)LogicManagerErrorNo.xmlParameterErr);  // XMLパラメータ不正変換エラー
                return false;
            }
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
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
                if (!ret)
                {
                    // The logic object's error code is kept, not the VersionControl's.
                    lastError = ((IProtocolVersion)synthesisObject).LastError;
                }

                ((IProtocolVersion)synthesisObject).ProtocolVersion = VersionControl.ProtocolVersion;
                // ProtocolVersion has already been copied even when ret is false.
                return ret;
            }
            catch
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x1A2D0001.
            int fixErrorCode = errorCode + (6 << 26)
                                        + (557 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
