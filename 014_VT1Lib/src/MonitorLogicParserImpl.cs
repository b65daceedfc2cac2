/*
 * Parses an XML element into a MonitorLogic object. Parse clears the error, creates a new
 * MonitorLogic bound to the "ProtocolManager" property of gm, creates a VT1ParserUtil, and then
 * runs the base parse. The three general-command overrides let the base class parse first. Only
 * when that succeeds do they pass the element's "commandky" attribute to MonitorLogic.SetCmdKey,
 * copying the logic's error if the key is rejected. The caller reads the built object through
 * GetParseSynsesisObject after Parse.
 */
using System.Xml;


using VT1Lib;

namespace VT1Lib
{
    ///---------------------------
    /// 監視処理系パーサ実装
    ///---------------------------
    public class MonitorLogicParserImpl : VT1ParserImpl
    {
        public MonitorLogicParserImpl()
        {
         }
    ///-----------------
	/// パース実行
	///-----------------
        public override bool Parse(System.Xml.XmlElement element)
        {
            lastError = 0;
            // A fresh object is created on every call, so a new parse never inherits keys or state
            // from an earlier one. It must exist before base.Parse runs, because the overrides
            // below cast synthesisObject to MonitorLogic.
            synthesisObject = new MonitorLogic((MEXE02CommonLib.IProtocolManager)(gm.GetProperty("ProtocolManager")));
            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }

        /// <summary>
        /// Returns the object built by the most recent Parse call.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 一般コマンド解析
        /// </summary>
        /// <param name="element">解析元XmlElement</param>
        /// <returns>解析結果</returns>
        protected override bool ParseGeneralCommand(XmlElement element)
        {
            bool ret = base.ParseGeneralCommand(element);
            if (ret)
            {
                // XmlElement.GetAttribute returns an empty string for a missing attribute, so
                // SetCmdKey receives "" rather than null in that case.
                string ck = element.GetAttribute("commandky");
                ret = ((MonitorLogic)synthesisObject).SetCmdKey(ck);
                if (!ret)
                {
                    // The logic's code is copied as it stands, without this class's offsets,
                    // because MonitorLogic already reports a complete code.
                    lastError = ((MonitorLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }

        /// <summary>
        /// 一般コマンド2解析
        /// </summary>
        /// <param name="element">解析元XmlElement</param>
        /// <returns>解析結果</returns>
        protected override bool ParseGeneralCommand2(XmlElement element)
        {
            bool ret = base.ParseGeneralCommand2(element);
            if (ret)
            {
                string ck = element.GetAttribute("commandky");
                // Same key handling as the first general command: a base failure skips SetCmdKey
                // entirely.
                ret = ((MonitorLogic)synthesisObject).SetCmdKey(ck);
                if (!ret)
                {
                    lastError = ((MonitorLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }

        /// <summary>
        /// 一般コマンド3解析
        /// </summary>
        /// <param name="element">解析元XmlElement</param>
        /// <returns>解析結果</returns>
        protected override bool ParseGeneralCommand3(XmlElement element)
        {
            bool ret = base.ParseGeneralCommand3(element);
            if (ret)
            {
                string ck = element.GetAttribute("commandky");
                // Same rule again, so all three command forms require a valid commandky once the
                // base parse succeeds.
                ret = ((MonitorLogic)synthesisObject).SetCmdKey(ck);
                if (!ret)
                {
                    lastError = ((MonitorLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }

        private int GetLastError(int errorCode)
        {
            // The raw code plus two fixed offsets; the second offset differs from the other
            // classes in this library.
            return errorCode + 402653184 + 6422528;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
