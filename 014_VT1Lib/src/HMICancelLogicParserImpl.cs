/*
 * Builds an HMICancelLogic from an XML element and links it to a version-control object held in
 * gm. Parse creates the logic and lets base.Parse handle the element's content. A versioncontrol
 * child reaches ParseVersionControl through the entry added in the constructor. At the end, the
 * logic is asked whether all of its parts were supplied.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class HMICancelLogicParserImpl : VT1ParserImpl
    {
        // コンストラクタ
        public HMICancelLogicParserImpl() 
        {
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        // 解析する
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            IProtocolManager protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            // Created before base.Parse, so the handlers called during parsing have an object to
            // fill.
            synthesisObject = new HMICancelLogic(protocolMan);

            util = new VT1ParserUtil(gm);

            bool ret = base.Parse(element);

            if (ret)
            {
                // Runs only when parsing succeeded. If the check fails, the logic's own error code
                // is copied.
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)((IAddLogic)synthesisObject)).LastError;
                }
            }

            return ret;
        }

        // 解析結果オブジェクト取得
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        
        // バージョン管理解析処理
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                // キーを取得
                string key = element.GetAttribute("name");
                if (key.Equals(""))
                {
                    // A missing name gives 290 with this class's offset: 290 + 402653184 +
                    // 28246016 = 430899490.
                    SetLastError(290);
                    return false;
                }

                // バージョン管理を取得
                VersionControl vc = (VersionControl)gm.GetProperty(key);

                // If the key names nothing, or names a property that is not a VersionControl, an
                // exception is thrown here or at the cast, and the catch below turns it into 290.
                bool ret = vc.AddProtocolVersionControl((IProtocolVersion)synthesisObject);

                if (!ret)
                {
                    lastError = ((ILastError)((IProtocolVersion)synthesisObject)).LastError;
                }

                // バージョンセット
                ((IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;

                // The version was copied above even when registration failed; ret still carries
                // that failure.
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
            return errorCode + 402653184 + 28246016;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
