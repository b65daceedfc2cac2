/*
 * Parses the configuration element for a MonitorDisableLogicImpl and fills its tables. Parse
 * checks the viewman and axisbankman attributes and looks up the axis bank manager in gm. It
 * creates the logic object and a VT1ParserUtil, then calls the base parser. enabledisabledata
 * children register one control per axis. gridenabledisabledata children register a control with a
 * '|'-separated column list. Each handler returns false with a parser-specific lastError on
 * missing attributes, bad numbers, duplicates or any exception.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// MonitorDisableLogic用パーサ
    /// </summary>
    public class MonitorDisableLogicParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public MonitorDisableLogicParserImpl()
        {
            // Binds both child tag names to their handlers; here the grid handler reads columns,
            // while MonitorDisableLogic2ParserImpl reads rows.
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

            // An absent attribute reads as an empty string, so either missing name fails with
            // local code 393 before any object is created.
            if (viewManName.Equals("") || axisBankManName.Equals(""))
            {
                SetLastError(393);
                return false;
            }

            // The as cast gives null instead of throwing when the property has another type.
            AxisBankInfoManagerImpl axisBankMan = gm.GetProperty(axisBankManName) as AxisBankInfoManagerImpl;

            /* 合成オブジェクトを作成する */
            synthesisObject = new MonitorDisableLogicImpl(gm, viewManName, axisBankMan);
            // Set before the base parse runs.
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

                // Both axis and name must be present.
                if (axis.Equals("") || ctrlName.Equals(""))
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    return false;
                }

                // False means this axis string is already in the control table.
                bool ret = ((MonitorDisableLogicImpl)synthesisObject).SetEnableDisableData(axis, ctrlName);

                if (ret == false)
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    lastError = ((MonitorDisableLogicImpl)synthesisObject).LastError;
                }

                return ret;
            }
            catch
            {
                // Exceptions from reading attributes, the cast or the logic object all map to the
                // missing-parameter code.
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
                string col = element.GetAttribute("col"); 

                if (axis.Equals("") || ctrlName.Equals(""))
                {
                    SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                    return false;
                }

                // For col="1|3" the array is {1, 3}; an absent attribute splits into one empty
                // string, which int.Parse rejects, so it lands in the catch block.
                string[] cols = col.Split('|');
                int[] colArray = new int[cols.Length];
                for (int i = 0; i < cols.Length; i++)
                {
                    colArray[i] = int.Parse(cols[i]);
                }

                // A repeated axis and name pair returns false.
                bool ret = ((MonitorDisableLogicImpl)synthesisObject).SetGridEnableDisableData(axis, ctrlName, colArray);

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
            return errorCode + 402653184 + 63832064;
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
