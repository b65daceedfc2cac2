/*
 * Overrides the load-function handler of the range-id editdata parser. It reads keyname, builds a
 * function object with util.LoadFunc, and adds it under that key to the EditDataManagerImpl
 * created by the inherited Parse. An empty keyname, a null result or a rejected AddFunction
 * returns false and stores the corresponding error.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class EditDataManager4ParserExImpl : EditDataManager4ParserImpl
    {


        public EditDataManager4ParserExImpl()
            : base()
        {
        }

        protected override bool ParseLoadFunc(XmlElement element)
        {
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
            object ret = util.LoadFunc(element);
            if (ret == null)
            {
                lastError = util.LastError;
                return false;
            }
            if (!((DataManagerBaseImpl)synthesisObject).AddFunction(keyName, (IFunction)ret))
            {
                lastError = ((DataManagerBaseImpl)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.EDIT_DATA_MAN_4_PARSER_EX_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
