/*
 * Builds a ChScaleCtrlViewLogicImpl for one channel from an XML element whose keyname, viewdata
 * and ch attributes must all be non-empty. The WaveViewDataManager comes from the document
 * property named by viewdata. The registry key is the channel name plus "Scale". These inherited
 * fields are set before base.Parse handles the same element.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ChScaleCtrlViewLogicParserImpl : CtrlViewLogicParserImpl
    {
        //------------------------------------------
        public ChScaleCtrlViewLogicParserImpl()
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
                // A missing attribute reads as an empty string, so absence and emptiness both fail
                // here before any field is assigned.
                SetLastError(0x00000122);
                return false;
            }

            //参照項目を作る
            vdataMan = (WaveViewDataManager)doc.GetProperty(viewData);
            // The property cast above throws if it holds another type instead of returning false.
            synthesisObject = new ChScaleCtrlViewLogicImpl(ch, vdataMan);
            registryKey = ch + "Scale";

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
            // 0x122 becomes 0x100C0122 with this class's offset.
            return ((errorCode + 0x10000000) + 0xC0000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
