/*
 * Configures a `ChLineUpdateViewLogic3Impl` from an XML element. It reads the keyname, dataname
 * and viewdata attributes and resolves the two named managers as properties of the current
 * document. `SetDocument` must run before `Parse`, because `Parse` uses the stored document both
 * for the lookups and for the `ParserUtil`. Once parsing has run, `GetParseSynsesisObject` returns
 * the constructed logic object.
 */
using System;

using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
    public class ChLineUpdateViewLogic3ParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;
        protected ChLineUpdateViewLogic3Impl chLineUpdateViewLgc = null;

        /// <summary>
        /// Document設定
        /// </summary>
        /// <param name="doc">Document</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The document's root path is copied into the inherited field at the same time.
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="element">XMLノード</param>
        /// <returns>処理の可否</returns>
        public override bool Parse(System.Xml.XmlElement element)
        {
            lastError = 0;

            String keyName = element.GetAttribute("keyname");
            String dataName = element.GetAttribute("dataname");
            String viewDataName = element.GetAttribute("viewdata");

            // Only keyname and viewdata are required here. An empty dataname is still passed to
            // the property lookup.
            if (keyName.Equals("") ||
                viewDataName.Equals(""))
            {
                SetLastError((int)CTRLVIEWLOGICPARSERIMPL_ERROR.INDEXCTRLVIEWLOGIC_XMLATTRIBUTE_DEFNOTFOUND);
                return false;
            }

            // Direct casts throw `InvalidCastException` if a property exists but has another type.
            IWaveDataManager dataMan = (IWaveDataManager)doc.GetProperty(dataName);
            WaveViewDataManager viewDataMan = (WaveViewDataManager)doc.GetProperty(viewDataName);

            chLineUpdateViewLgc = new ChLineUpdateViewLogic3Impl(dataMan, viewDataMan);
            this.util = new ParserUtil(doc);

            // The base parse runs only after the logic object and `util` are set.
            return base.Parse(element);
        }

        public override Object GetParseSynsesisObject()
        {
            // Returns null until a `Parse` call has gotten past the attribute check.
            return chLineUpdateViewLgc;
        }

        /// <summary>
        /// エラーコードを取得する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode)
        {
            return (errorCode + (int)LibraryCode.WAVELIB_DLL + (int)ClassCode.CHLINEUPDATEVIEWLOGIC3PARSERIMPL);
        }

        /// <summary>
        /// エラーコードを設定する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
