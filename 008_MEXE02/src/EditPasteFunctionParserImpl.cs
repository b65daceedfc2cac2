/*
 * Parses an 'editpastefunc' element into an EditPasteFunctionImpl registered in the document under
 * its keyname. 'errortitle' child elements pass their resulting code to that function as its error
 * title. The function is kept in the inherited synthesisObject so the child handler can reach it.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace  MEXE02
{
    /// <summary>
	/// Summary description for EditPasteFunctionParserImpl.
	/// </summary>
	public class EditPasteFunctionParserImpl : Parser2Impl ,IDocumentSetter
	{
		protected IDocument doc;

        //タイトルのcode
        protected int titleCode;

        public EditPasteFunctionParserImpl()
		{
            //リソース引用対応
            parseElementTable.Add("errortitle", new ParseElement(ParseErrorTitle));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{

			if(element.Name != "editpastefunc" ){
				SetLastError((int)TMEXE02ClientGUIErrorCode.ELEMENTNAME);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
	
			if(keyName.Equals("")){
				SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
				return false;
			}

            synthesisObject = new EditPasteFunctionImpl(doc);

            if(!doc.AddFunction(keyName,(IFunction)synthesisObject)){
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

        /// <summary>
        /// エラータイトルコード解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseErrorTitle(XmlElement element)
        {
            // Calls base.Parse, not the override, so the errortitle element skips the
            // 'editpastefunc' name check. convertCodeNo is read only after that call succeeds, and
            // a failed parse leaves the title unchanged.
            bool result = base.Parse(element);
            if (result == true)
            {
                ((EditPasteFunctionImpl)synthesisObject).AddErrorTitleCode(convertCodeNo);
            }

            return result;

        }
        


		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x00100000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
