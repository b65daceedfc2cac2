/*
 * Builds a HistoryLogicV2Impl from XML, registering command version tables and a version-control
 * link along the way. Parse creates the logic and hands the element to base.Parse. Protocol
 * elements come back through the overridden ParseProtocol, and versioncontrol elements through
 * ParseVersionControl. No CheckSetLogic call follows the parse here, so the result of base.Parse
 * is returned as it is.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    // 更新履歴機能パーサクラス
    public class HistoryLogicV2ParserImpl : VT1ParserImpl
    {
        // コンストラクタ
        public HistoryLogicV2ParserImpl()
        {
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        // 更新履歴ロジック解析処理
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            // Created before base.Parse, because both handlers below cast synthesisObject to this
            // type.
            synthesisObject = new HistoryLogicV2Impl(protocolMan);

            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }

        // 解析結果オブジェクト取得
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        // 通信プロトコル解析処理
        protected override bool ParseProtocol(XmlElement element)
        {
            try
            {
                IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                string version = element.GetAttribute("version");

                // A protocol element must carry a version attribute; without one, parsing stops
                // with 290.
                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 所有しているプロトコルマネージャにコマンドバージョンテーブルを追加する
                protocolMan.AddCommandVersionTable(version);

                // 現在のコマンドバージョンテーブルを更新
                ((HistoryLogicV2Impl)synthesisObject).AddCommandVersionTable(version);

                // The version table is added to both the shared protocol manager and the logic
                // before base.Parse handles the element's content.
                return base.Parse(element);
            }
            catch
            {
                // Any exception from the registration or the nested parse becomes 290.
                SetLastError(290);
                return false;
            }
        }

        // バージョン管理解析処理
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                // キーを取得
                string key = element.GetAttribute("name");
                // A versioncontrol element without a name stops with 290.
                if (key.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // バージョン管理を取得
                VersionControl vc = (VersionControl)gm.GetProperty(key);

                // A key that names nothing, or names a property of another type, throws here or at
                // the cast and ends in the catch with 290.
                bool ret = vc.AddProtocolVersionControl((IProtocolVersion)synthesisObject);

                if (!ret)
                {
                    lastError = ((ILastError)((IProtocolVersion)synthesisObject)).LastError;
                }

                // バージョンセット
                ((IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;

                // The protocol version was copied even when registration failed; ret still reports
                // the failure.
                return ret;

            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Worked value: 290 + 402653184 + 33816576 = 436470050.
            return errorCode + 402653184 + 33816576;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
