/*
 * Builds a MonitorInformationMultiAxisViewManagerImpl from a viewMan element and adds per-axis
 * command keys from sendcommand children. ParseCreateViewMan takes the axis bank manager from the
 * document property "AxisBankInfoManager" and reads the parent and constructor arguments through
 * util. It creates the view manager, gives it the document and stores it under keyname.
 * ParseSendCommand reads a key list and an index from each sendcommand element and adds them to
 * that same view manager. It therefore needs ParseCreateViewMan to have run first.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class MonitorInformationMultiAxisViewManagerParserImpl : MEXE02CommonLib.ViewManagerParserImpl
    {
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public MonitorInformationMultiAxisViewManagerParserImpl()
        {
            parseElementTable.Add("sendcommand", new ParseElement(ParseSendCommand));
        }

        /// <summary>
        /// viewMan要素を解析します。
        /// </summary>
        /// <param name="element">viewMan要素へのXmlElementオブジェクト</param>
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager parentViewMan;
            object parameter1;
            object parameter2;
            object parameter3;

            // The as cast yields null rather than throwing when the property has another type.
            AxisBankInfoManagerImpl axisBankMan = doc.GetProperty("AxisBankInfoManager") as AxisBankInfoManagerImpl;

            if (!util.GetViewObj(element,
                    out parentViewMan,
                    out parameter1, out parameter2,
                    out parameter3))
            {
                lastError = util.LastError;
                return false;
            }

            // The resource manager and command data manager come from the first and third
            // parameters.
            synthesisObject = new MonitorInformationMultiAxisViewManagerImpl(keyname, parentViewMan,
                                (ResourceManager)parameter1,
                                (CmdDataManager2Impl)parameter3, axisBankMan);
            ((IDocumentSetter)synthesisObject).SetDocument(doc);

            // A failed registration returns false with the document's error code.
            if (!doc.SetProperty(keyname, synthesisObject))
            {
                lastError = doc.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// sendcommand要素を解析します。
        /// </summary>
        /// <param name="element">sendcommand要素へのXmlElementオブジェクト</param>
        protected virtual bool ParseSendCommand(XmlElement element)
        {
            int index;

            // util reads the commandkeys attribute as an array; null means util failed and holds
            // the error.
            string[] commandkeys = util.MakeSeparatorArryAsString(element, "commandkeys");
            if (commandkeys == null
                || !int.TryParse(element.GetAttribute("index"), out index))
            {
                // The error source follows the failing check: a null key array keeps util's code,
                // while a missing or non-integer index gets the missing-parameter code.
                lastError = commandkeys == null ?  util.LastError : GetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                return false ;
            }

            // The view manager decides whether the index and keys are accepted, and its error code
            // is passed up when they are not.
            if (!((MonitorInformationMultiAxisViewManagerImpl)this.synthesisObject).AddAxisCommandKey(index, commandkeys))
            {
                lastError = ((MonitorInformationMultiAxisViewManagerImpl)this.synthesisObject).LastError;
                return false;
            }

            return true;
        }

        #region "エラーコード生成関数"

        /// <summary>
        /// 上位4ビットはDLL、下位28ビットはユーザが定義する
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds this parser's two fixed offsets to the local code.
            return errorCode + 402653184 + 64028672;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
    
}
