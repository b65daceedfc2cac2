/*
 * Creates a MonitorInformationViewManagerImpl from a viewMan element, keeps it in monInfoViewMan
 * and adds command keys from sendcommand children. ParseCreateViewMan fills monInfoViewMan, gives
 * it the document and stores it as a document property under keyname. GetParseSynsesisObject
 * returns that field instead of synthesisObject. ParseSendCommand adds keys to the same instance,
 * so it needs ParseCreateViewMan to have succeeded first; otherwise the call throws and is
 * reported as an error.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class MonitorInformationViewManagerParserImpl : MEXE02CommonLib.ViewManagerParserImpl
    {
        /// <summary>
        /// Set by ParseCreateViewMan and read by the other members; it stays null until a view
        /// manager is created.
        /// </summary>
        protected MonitorInformationViewManagerImpl monInfoViewMan;

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public MonitorInformationViewManagerParserImpl()
        {
            parseElementTable.Add("sendcommand", new ParseElement(ParseSendCommand));
        }

        /// <summary>
        /// Returns the field, because ParseCreateViewMan here never assigns synthesisObject.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return monInfoViewMan;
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

            if (!util.GetViewObj(element,
                    out parentViewMan,
                    out parameter1, out parameter2,
                    out parameter3))
            {
                lastError = util.LastError;
                return false;
            }

            // Only the first and third parameters are used.
            monInfoViewMan = new MonitorInformationViewManagerImpl(keyname, parentViewMan,
                                (ResourceManager)parameter1,
                                (CmdDataManager2Impl)parameter3);
            monInfoViewMan.SetDocument(doc);

            if (!doc.SetProperty(keyname, monInfoViewMan))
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
           try {
            // The '|'-separated list is added in order, e.g. "A|B" adds "A" then "B".
            string[] commandKeys = element.GetAttribute("commandkeys").Split('|');
            foreach (string str in commandKeys) {

                monInfoViewMan.AddCommandKey(str);
            }
           } catch
           {
                // Any exception, including one from a null monInfoViewMan, returns false with the
                // missing-parameter code; keys added before the exception stay added.
                SetLastError((int) EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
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
            return errorCode + 402653184 + 45940736;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
