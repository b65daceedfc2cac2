/*
 * Builds a ChPositionCtrlViewLogicImpl from an XML element whose keyname, viewdata and ch
 * attributes are all required. viewdata names the document property holding the
 * WaveViewDataManager to share, and ch names the channel. The registry key is the channel name
 * plus "Position". These inherited fields are filled in before base.Parse runs on the same
 * element.
 */
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ChPositionCtrlViewLogicParserImpl : CtrlViewLogicParserImpl
    {
        //------------------------------------------
        public ChPositionCtrlViewLogicParserImpl()
            : base()
        {
        }

        //------------------------------------------
        public override bool Parse(XmlElement element)
        {
            // 初期化
            lastError = 0;

            //必須アトリビュートを取得
            string keyName  = element.GetAttribute("keyname");
            string viewData = element.GetAttribute("viewdata");
            string ch       = element.GetAttribute("ch");

            // チェック
            if (keyName.Equals("") ||
                viewData.Equals("") ||
                ch.Equals(""))
            {
                // GetAttribute yields an empty string for a missing attribute, so absence and an
                // empty value both fail here, before any field is assigned.
                SetLastError(0x00000122);
                return false;
            }

            //参照項目を作る
            vdataMan = (WaveViewDataManager)doc.GetProperty(viewData);
            // The property is cast, so one of another type throws InvalidCastException instead of
            // returning false.
            synthesisObject = new ChPositionCtrlViewLogicImpl(ch, vdataMan);
            registryKey = ch + "Position";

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
            // 0x122 becomes 0x100A0122 with this class's offset.
            return ((errorCode + 0x10000000) + 0xA0000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
