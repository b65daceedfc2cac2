/*
 * Abstract parser base that adds handlers for "resource" and "extdef" elements to the dispatch
 * table it inherits from ParserImpl. A "resource" element names another XML file under
 * xmlRootPath; that file is loaded and its root is handed back to base.Parse. An "extdef" element
 * adds its filter pattern to mx2FileLgc. mx2FileLgc is not assigned in this class, so a subclass
 * must create it before any extdef element is parsed. Failures are stored in lastError as a
 * numbered code.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public abstract class Mx2FileLogicParserImpl : ParserImpl
    {

        #region メンバー

        protected Mx2FileLogicImpl mx2FileLgc;

        #endregion メンバー

        #region 初期化
        
        public Mx2FileLogicParserImpl()
        {
            // The element names are the keys the base parser uses to pick a handler, so they must
            // match the tag names in the XML exactly.
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("extdef", new ParseElement(ParseExtDef));

        }

        public override object GetParseSynsesisObject()
        {
            return mx2FileLgc;
        }

        #endregion　初期化

        #region Xmlパース関連

        /// <summary>
        /// Xmlの解析を行う
        /// </summary>
        /// <param name="element">Xmlの要素</param>
        /// <returns>読み込み成功の場合はtrueを返します</returns>
        protected virtual bool ParseResource(XmlElement element)
        {
            // リソースを開く
            string fileName = xmlRootPath + @"\" + element.GetAttribute("file");
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                // Any load failure, such as a missing file or malformed XML, is caught here and
                // reported as code 288 instead of being thrown.
                xmlDoc.Load(fileName);
            }
            catch
            {
                SetLastError(288);
                return false;
            }

            // The loaded file's root element goes through the same base.Parse entry point as the
            // main document, so the result of this method is the result of parsing that file.
            return base.Parse(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// Xmlの解析を行う
        /// </summary>
        /// <param name="element">Xmlの要素</param>
        /// <returns>読み込み成功の場合はtrueを返します</returns>
        protected virtual bool ParseExtDef(XmlElement element)
        {
            // フィルタのパターン
            string pattern = element.GetAttribute("filter");

            // GetAttribute returns an empty string when the attribute is absent, so a missing
            // filter and an empty one are both reported as 290.
            if (pattern.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // 登録
            mx2FileLgc.AddFilter(pattern);

            return true;
        }

        #endregion Xmlパース関連

        #region エラー番号

        private int GetLastError(int errorCode)
        {
            // The private code is offset into this class's range, for example 288 (0x120) becomes
            // 0x18AE0120 and 290 becomes 0x18AE0122.
            return errorCode + 0x18000000 + 0x00AE0000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion エラー番号
    }
}
