/*
 * Builds a DataSelectDialogViewManagerImpl from a createman XML element. The element names three
 * objects held by the document; each is looked up, checked for type and passed to the manager's
 * constructor. The constructor registers ParseCreateViewMan in the base parser's element table, so
 * the base parse sends the element here. The finished manager is left in synthesisObject for
 * GetParseSynsesisObject to return.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DataSelectDialogViewManagerParserImpl : ViewManagerParserImpl
    {
        public DataSelectDialogViewManagerParserImpl():base()
        {
            // This dialog's element is createman (the base knows createviewman)
            parseElementTable.Add(Xml.createman, new ParseElement(ParseCreateViewMan));
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
    
        /// <summary>
        /// The checks run in a fixed order, each with its own error. Any empty attribute gives
        /// NOT_SET_ESSENTIAL_XMLINFORMATION, any name the document does not resolve gives
        /// OBJECT_NOT_FOUND, and any object of the wrong type gives OBJECT_TYPE_IS_DIFFERENT.
        /// </summary>
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            System.Diagnostics.Debug.Assert(element.Name == Xml.createman, Xml.GetNotMatchName(element.Name, Xml.createman));

            string dataManName, resManName, vDataManName;
            dataManName = element.GetAttribute(Xml.dataman);
            resManName = element.GetAttribute(Xml.resman);
            vDataManName = element.GetAttribute(Xml.vdataman);

            if(dataManName.Equals("") || resManName.Equals("") || vDataManName.Equals(""))
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }
            object vDataObj = doc.GetProperty(vDataManName);
            object resObj = doc.GetProperty(resManName);
            object dataObj = doc.GetProperty(dataManName);

            if(vDataObj == null || resObj == null || dataObj == null)
            {
                SetLastError((int)ErrorCode.OBJECT_NOT_FOUND);
                return false;
            }

            // The type checks come after the null checks, so a missing object is always reported
            // as not found and never as the wrong type.
            if((!(dataObj is CmdDataManagerImpl))
                || (!(resObj is ResourceManager))
                || (!(vDataObj is DataSelectDialogViewDataManagerImpl)))
            {
                SetLastError((int)ErrorCode.OBJECT_TYPE_IS_DIFFERENT);
                return false;
            }

            DataSelectDialogViewManagerImpl viewMan = new DataSelectDialogViewManagerImpl(
                (CmdDataManagerImpl)dataObj, (ResourceManager)resObj,
                (DataSelectDialogViewDataManagerImpl)vDataObj);

            // The object is stored only when every check has passed; on any failure
            // synthesisObject keeps its earlier value.
            synthesisObject = viewMan;
            return true;
        }
    
        /// <summary>
        /// Uses this parser's class value, which differs from the manager's, so the full code shows
        /// which of the two failed.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB 
                + (int)StructUnit.Class.CTL_DATASELDIALOG_MAN_PARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
