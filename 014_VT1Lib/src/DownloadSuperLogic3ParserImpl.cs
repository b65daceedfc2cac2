/*
 * Parses the download configuration element into a DownloadSuperLogic3Impl. SetDocument must run
 * first to supply the document and XML root. Parse creates the object, lets the base parser walk
 * the element through its handler table, and then runs the object's CheckSetLogic. The range
 * handlers register each range number with its editmans list on the object being built.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// DownloadSuperLogicParser の概要の説明です。
	/// </summary>
	public class DownloadSuperLogic3ParserImpl : Parser2Impl, IDocumentSetter
	{
        protected IDocument doc;

		public DownloadSuperLogic3ParserImpl()
		{
			//親クラスの構文解析テーブルにレンジデータ用の構文解析テーブルを結合する。
			parseElementTable.Add( "rangeinfo", new ParseElement( ParseRangeInfo ) );
			// Maps element names to handlers; rangeinfo is handed back to base.Parse so its
			// children go through the same table.
			parseElementTable.Add( "range", new ParseElement( ParseRangeInfoParts ) );
		}

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

		/// <param name="element"></param>
		/// <returns>解析に成功した場合はtrueを返す。</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            synthesisObject = new DownloadSuperLogic3Impl( doc );
            util = new ParserUtil( doc );
            bool isResult = base.Parse(element);
            if (isResult)
            {
                // A parse that succeeds can still fail here, for example when nvLgc is not an
                // NvConfigLogic, and the object's error is copied so callers see it.
                isResult = ((DownloadSuperLogic3Impl)synthesisObject).CheckSetLogic();
                if (!isResult)
                {
                    lastError = ((DownloadSuperLogic3Impl)synthesisObject).LastError;
                }
            }

            return isResult;
        }

        public override Object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            util.LastError = 0;
            string rangeNo = element.GetAttribute("no");
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so a
            // missing no attribute gives the attribute-missing error.
            if (rangeNo.Equals(""))
            {
                SetLastError((int)ParseMessage.Parse_属性要素ない);
                return false;
            }
            // file="****"は無視する。

            #region editmans使用タイプ
            // editmansを使用する。
            string[] ems = util.MakeSeparatorArryAsString(element, "editmans");
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }
            // A split error from util or a refusal from AddEditManTable stops the parse with that
            // error.
            bool isResult = ((DownloadSuperLogic3Impl)synthesisObject).AddEditManTable(rangeNo, ems);
            if (!isResult)
            {
                lastError = ((DownloadSuperLogic3Impl)synthesisObject).LastError;
            }
            #endregion

            return isResult;
        }


        private int GetLastError(int errorCode)
        {
            return errorCode | (int)VT100LIBRARY.ファンクション | (int)VT100LIBRARY.ダウンロードスーパーロジックパーサー;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
