/*
 * Reads an export file logic definition from XML and registers the new ExportFileLogicImpl in the
 * application's properties under keyname. Parse creates and registers the logic before the base
 * parse, so the "extdef" handler can set its filter and "resource" can pull further definitions
 * from a separate file. SetApplication has to be called before Parse, since Parse registers
 * through app and builds its ParserUtil from it.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// お気に入り登録ファイル出力ロジックのパーサー実装クラス
    /// </summary>
    public class ExportFileLogicParserImpl : ParserImpl, IApplicationSetter
    {
        protected IApplication app;

        protected ExportFileLogicImpl exportFileLgc;

        public ExportFileLogicParserImpl() : base()
        {
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("extdef", new ParseElement(ParseExtDef));
        }

        #region IApplicationSetter メンバー

        /// <summary>
        /// アプリケーションを設定します
        /// </summary>
        /// <param name="app">設定するアプリケーション</param>
        public void SetApplication(IApplication app)
        {
            this.app = app;
            this.xmlRootPath = app.XmlRootPath;
        }

        #endregion

        #region IParser メンバー

        /// <summary>
        /// Xml要素をパースして、合成オブジェクトを取得します
        /// </summary>
        /// <param name="element">Xml要素オブジェクト</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {            
            lastError = 0;
            string keyName = element.GetAttribute("keyname");
            // An empty keyname fails with 290 before any logic is created, so
            // GetParseSynsesisObject keeps returning the previous logic, or null on a fresh
            // parser.
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            exportFileLgc = new ExportFileLogicImpl();
            bool ret = app.SetProperty(keyName, exportFileLgc);
            if (!ret)
            {
                lastError = app.LastError;
                return ret;
            }
            util = new ParserUtil(app);
            ret =  base.Parse(element);
            return ret;
        }

        /// <summary>
        /// Xml要素をパースして、合成オブジェを返します
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return exportFileLgc;
        }

        #endregion

        protected virtual bool ParseResource(XmlElement element)
        {
            // The file attribute is taken relative to the XML root path set by SetApplication; an
            // empty attribute leaves only a directory path, which Load cannot read.
            string path = xmlRootPath + @"\" + element.GetAttribute("file");
            
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources that the file references, such as a DTD, are
            // not fetched.
            doc.XmlResolver = null;
            try
            {
                doc.Load(path);
            }
            catch
            {
                // Any load failure, whether a missing file or malformed XML, maps to 288.
                SetLastError(288);
                return false;
            }

            // The loaded file's root element goes through base.Parse just as the element given to
            // Parse did.
            return base.Parse(doc.DocumentElement);
        }

        protected virtual bool ParseExtDef(XmlElement element)
        {
            string filterVal = element.GetAttribute("filter");
            if (filterVal.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // A second extdef replaces the filter and extension set by the first.
            exportFileLgc.AddFilter(filterVal);

            return true;
        }

        #region エラー処理

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 14286848;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
