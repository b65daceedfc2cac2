/*
 * Parses the XML element that configures a data set logic. It reads six required attributes,
 * resolves the edit data manager from the document, converts the numeric attributes and builds a
 * DataSetLogicImpl as the synthesis object. The base parse then walks the child elements and sends
 * each inoutctl child to ParseInOutCtrl, which stores the input and output control names on that
 * object. A successful parse ends with the logic's own CheckSetLogic, and its error is copied on
 * failure.
 */
using System;
using System.Xml;
using MEXE02CommonLib;


namespace VT1Lib
{
    public class DataSetLogicParserImpl : VT1ParserImpl
    {
        public DataSetLogicParserImpl(): base()
        {
            // Routes inoutctl children to ParseInOutCtrl while base.Parse runs.
            this.parseElementTable.Add(Xml.inoutctl, new ParseElement(ParseInOutCtrl));
         }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            //属性名の取得
            string keyName = element.GetAttribute(Xml.keyname);
            string viewMan = element.GetAttribute(Xml.editviewman);
            string dataMan = element.GetAttribute(Xml.dataman);
            string gid = element.GetAttribute(Xml.gid);
            string addvalue = element.GetAttribute(Xml.addvalue);
            string decimalPlace = element.GetAttribute(Xml.decimalplaces);

            // 属性が存在しない場合
            if(keyName.Equals("") || viewMan.Equals("") || dataMan.Equals("") || gid.Equals("") || addvalue.Equals("") || decimalPlace.Equals(""))
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }

            //ドキュメントから編集データマンを取得
            IEditDataManager2 man = (IEditDataManager2)gm.GetProperty(dataMan);

            //属性値を数値に変換
            int tmpGid = int.Parse(gid);
            int tmpAddvalue = int.Parse(addvalue);
            int tmpDecimalPlace = int.Parse(decimalPlace);

            //IDoLogic取得
            synthesisObject = new DataSetLogicImpl(viewMan, man, tmpGid, tmpAddvalue, tmpDecimalPlace);
            // The logic must already be in synthesisObject before base.Parse, because
            // ParseInOutCtrl casts it to DataSetLogicImpl.
            util = new VT1ParserUtil(gm);

            // タグの解析をする
            bool bRet = base.Parse(element);
            // CheckSetLogic runs only after every child is parsed, so it sees the control names
            // set by ParseInOutCtrl.
            if(bRet)
            {
                //LOGIC設定チェック
                bRet = ((DoLogicBase)synthesisObject).CheckSetLogic();
                if(!bRet)
                {
                    lastError = ((DoLogicBase)synthesisObject).LastError;
                }
            }

            return bRet;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// Both control names are required; if either one is empty, nothing is stored and the parse
        /// fails.
        /// </summary>
        protected virtual bool ParseInOutCtrl(XmlElement element)
        {
            string inCtl = element.GetAttribute(Xml.inctl);
            string outCtl = element.GetAttribute(Xml.outctl);

            // 属性が存在しない場合
            if(inCtl.Equals("") || outCtl.Equals(""))
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }

            //入出力コントロール名の設定
            ((DataSetLogicImpl)synthesisObject).SetInOutControlName(inCtl, outCtl);

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB 
                + (int)StructUnit.Class.DOLOGIC_DATASET_PAR;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
