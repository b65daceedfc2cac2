/*
 * Builds a ChangeResourceLogic5V2Impl from an XML element. It takes view-manager and
 * resource-manager property names and two address-map keys from attributes, looks up both managers
 * in the document, and creates the logic object. It then hands the element to Parser2Impl.
 * SetDocument must come first, because Parse reads doc.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class ChangeResourceLogic5V2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // xmlRootPath is taken from the document here, so the base parsing sees it only after
            // this call.
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Viewマネージャ属性取得
            string viewmanName = element.GetAttribute("vdataman");
            // GetAttribute returns "" for a missing attribute. An absent attribute and an empty
            // one are therefore rejected alike.
            if (viewmanName.Equals(""))
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError); // XMLパラメータ不正変換エラー
                return false;
            }

            // リソースマネージャ属性取得
            string resmanName = element.GetAttribute("resman");
            if (resmanName.Equals(""))
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }

            // アドレスマップキー属性取得
            string key1 = element.GetAttribute("addrmapkey1");
            string key2 = element.GetAttribute("addrmapkey2");
            if (key1.Equals("") || key2.Equals(""))
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }

            // プロパティより、リソースマネージャオブジェクトの取得
            ExCmdViewDataManager2V2 vdataMan = (ExCmdViewDataManager2V2)doc.GetProperty(viewmanName);

            // The explicit casts throw InvalidCastException if a property holds another type, and
            // Parse does not catch it. A missing property yields null, and the check below catches
            // that.
            DifferenceResourceManager resMan = (DifferenceResourceManager)doc.GetProperty(resmanName);
            if (vdataMan == null || resMan == null)
            {
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }

            // 変換要求オブジェクト生成
            synthesisObject = new ChangeResourceLogic5V2Impl(vdataMan, resMan, key1, key2);
            ((ChangeResourceLogic5V2Impl)synthesisObject).SetDocument(doc);

            util = new ParserUtil(doc);

            // The logic object and util are created before base.Parse, so any child handling
            // already has both.
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }


        ///////////////////////////////            プライベート処理        ///////////////////////////////

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x18070001.
            int fixErrorCode = errorCode + (6 << 26)
                                        + (7 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
