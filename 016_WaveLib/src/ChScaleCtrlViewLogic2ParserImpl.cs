/*
 * Builds a ChScaleCtrlViewLogic2Impl for a '|'-separated channel group from an XML element with
 * required keyname, viewdata and ch attributes. The whole ch string goes to the logic object, and
 * the WaveViewDataManager comes from the document property named by viewdata. The inherited fields
 * are set before base.Parse runs on the same element.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ChScaleCtrlViewLogic2ParserImpl : CtrlViewLogicParserImpl
    {
        //------------------------------------------
        public ChScaleCtrlViewLogic2ParserImpl()
            : base()
        {
        }

        //------------------------------------------
        public override bool Parse(XmlElement element)
        {
            // 初期化
            lastError = 0;

            //必須アトリビュートを取得
            string keyName = element.GetAttribute("keyname");
            string viewData = element.GetAttribute("viewdata");
            string ch = element.GetAttribute("ch");

            // チェック
            if (keyName.Equals("") ||
                viewData.Equals("") ||
                ch.Equals(""))
            {
                // A missing attribute reads as an empty string, so absence and emptiness both end
                // here before any field is set.
                SetLastError(0x00000122);
                return false;
            }

            //参照項目を作る
            vdataMan = (WaveViewDataManager)doc.GetProperty(viewData);
            synthesisObject = new ChScaleCtrlViewLogic2Impl(ch, vdataMan);
            string[] temp = ch.Split('|');
            // Only the first channel names the registry key, so "CH1|CH2" gives "CH1Scale", the
            // same key the single-channel parser builds for CH1.
            registryKey = temp[0] + "Scale";

            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        //------------------------------------------
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #region デバッグ用定義
        private int GetLastError(int errorCode)
        {
            // 0x122 becomes 0x105D0122 with this class's offset.
            return ((errorCode + 0x10000000) + 0x5D0000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
