/*
 * Reads a channel invert element and prepares a ChInvertCtrlViewLogicImpl for the base control
 * parser. The inherited synthesisObject and registryKey fields are set before base.Parse runs.
 */
using System.Xml;
using System;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChInvertCtrlViewLogicParserImpl のサマリの説明です。
    /// </summary>
    public class ChInvertCtrlViewLogicParserImpl : CtrlViewLogicParserImpl
    {
        public ChInvertCtrlViewLogicParserImpl()
        {
        }

		public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string keyName = element.GetAttribute("keyname");
            string viewDataKeyName = element.GetAttribute("viewdata");
            string chName = element.GetAttribute("ch");
            // Only keyname and viewdata are required; ch is not checked, so a missing ch gives an
            // empty channel name.
            if (keyName.Equals("") || viewDataKeyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			this.vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataKeyName);

			this.synthesisObject = new ChInvertCtrlViewLogicImpl(chName , vdataMan);
			// For ch CH1 the registry key is CH1InvertEnable; with no ch it is just InvertEnable.
			this.registryKey = chName + "InvertEnable";

            util = (ParserUtil)new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 8126464;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
