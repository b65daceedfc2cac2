/*
 * Parses the XML element that configures a MonitorDisableLogic2Impl. Parse requires the viewman
 * and axisbankman attributes, looks up the axis bank manager in gm, and creates the logic object
 * and a VT1ParserUtil. It then hands the element to the base parser. The constructor maps the
 * enabledisabledata and gridenabledisabledata tags to two handlers in parseElementTable. These
 * handlers check attributes and register per-axis controls or grid rows on the logic object. Every
 * failure returns false, with lastError holding a code offset for this parser.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// MonitorDisableLogic用パーサ
    /// </summary>
    public class MonitorDisableLogic2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public MonitorDisableLogic2ParserImpl()
        {
            // Maps each child tag name to its handler method in parseElementTable.
            parseElementTable.Add("enabledisabledata", new MEXE02CommonLib.ParseElement(ParseEnableDisableData));
            parseElementTable.Add("gridenabledisabledata", new MEXE02CommonLib.ParseElement(ParseGridEnableDisableData));
        }

        /// <summary>
        /// パーサが生成したインスタンスを返します。
        /// </summary>
        /// <returns>パーサが生成したインスタンス</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        
        /// <summary>
        /// 指定されたXML要素を解析します。
        /// </summary>
        /// <param name="element">解析するXML要素オブジェクト</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string viewManName = element.GetAttribute("viewman");
            string axisBankManName = element.GetAttribute("axisbankman");

            // An absent attribute reads as an empty string, so a missing name fails with local
            // code 393 before anything is created.
            if (viewManName.Equals("") || axisBankManName.Equals(""))
            {
                SetLastError(393);
                return false;
            }

            // The as cast yields null instead of throwing when the property has another type, and
            // the logic object is then built with that null.
            AxisBankInfoManagerImpl axisBankMan = gm.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;

            /* 合成オブジェクトを作成する */
            synthesisObject = new MonitorDisableLogic2Impl(gm, viewManName, axisBankMan);
            // Set before base.Parse runs.
            util = new VT1ParserUtil(gm);

            /* 親クラスの解析メソッドを呼びます */
            return base.Parse(element);
        }

        /// <summary>
        /// enabledisabledata要素を解析します。
        /// </summary>
        /// <param name="element">enabledisabledata要素へのXmlElementオブジェクト</param>
        protected virtual bool ParseEnableDisableData(XmlElement element)
        {
            try
            {
                string axis = element.GetAttribute("axis");
                string ctrlName = element.GetAttribute("name");

                // Both the axis and name attributes are required.
                if (axis.Equals("") || ctrlName.Equals(""))
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    return false;
                }

                // Returns false when the same axis string is already registered, e.g. two elements
                // with axis="1".
                bool ret = ((MonitorDisableLogic2Impl)synthesisObject).SetEnableDisableData(axis, ctrlName);

                if (ret == false)
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    lastError = ((MonitorDisableLogic2Impl)synthesisObject).LastError;
                }

                return ret;
            }
            catch
            {
                // Any exception is reported with the missing-parameter code and returns false.
                SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                return false;
            }
        }

        /// <summary>
        /// gridenabledisabledata要素を解析します。
        /// </summary>
        /// <param name="element">gridenabledisabledata要素へのXmlElementオブジェクト</param>
        protected virtual bool ParseGridEnableDisableData(XmlElement element)
        {
            try
            {
                string axis = element.GetAttribute("axis");
                string ctrlName = element.GetAttribute("name");
                string row = element.GetAttribute("row"); 

                if (axis.Equals("") || ctrlName.Equals(""))
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    return false;
                }

                // The row attribute is a '|'-separated list, e.g. "0|2|5" becomes {0, 2, 5}; an
                // absent attribute splits into one empty string, which int.Parse rejects, so it
                // ends in the catch block like any non-numeric entry.
                string[] rows = row.Split('|');
                int[] rowArray = new int[rows.Length];
                for (int i = 0; i < rows.Length; i++)
                {
                    rowArray[i] = int.Parse(rows[i]);
                }

                // The logic object rejects a repeated axis-plus-name key.
                bool ret = ((MonitorDisableLogic2Impl)synthesisObject).SetGridEnableDisableData(axis, ctrlName, rowArray);

                if (ret == false)
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    return false;
                }

                return ret;
            }
            catch
            {
                SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                return false;
            }
        }

        /// <summary>
        /// モジュール内で発生するエラーコードを返します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>モジュールで発生するエラーID</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this parser's two fixed offsets to the local code.
            return errorCode + 402653184 + 65994752;
        }

        /// <summary>
        /// エラーコードを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
