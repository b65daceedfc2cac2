/*
 * Registers seven more XML element handlers on top of the base grid parser and builds the two
 * controllers that those handlers share. The setvalcon and setvalcon2 handlers each create a
 * SetValueController from a list of ids, register it with the view data manager and keep it in
 * setValCon, which a later loadlogic2 element passes on. The relationcontroller handler creates
 * the RelationControllerImpl in relCon, and the three relation handlers hand it to the utility.
 * Each field holds only the latest controller, so the element order in the XML decides which
 * controller each later element receives.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace EditLib
{
    public class GridEditViewDataManagerExBaseParserImpl : GridEditViewDataManagerBaseParserImpl
    {
        /// <summary>
        /// Holds the latest controller built by setvalcon or setvalcon2. It stays null until one of
        /// them runs, and each run replaces it.
        /// </summary>
        protected SetValueController setValCon;
        /// <summary>
        /// Set only when a relationcontroller element has create="true". Otherwise it keeps its
        /// previous value, which is null until then.
        /// </summary>
        protected RelationControllerImpl relCon;

        /// <summary>
        /// GridEditViewDataManagerParserクラス
        /// </summary>
        public GridEditViewDataManagerExBaseParserImpl()
        {
            // Each key is an XML element name, mapped to the handler that processes that element.
            parseElementTable.Add("loadlogic2", new ParseElement(ParseLoadLogic2));
            parseElementTable.Add("setvalcon", new ParseElement(ParseSetValCon));
            parseElementTable.Add("setvalcon2", new ParseElement(ParseSetValCon2));
            parseElementTable.Add("relationcontroller", new ParseElement(ParseRelationController));
            parseElementTable.Add("resstringrelation", new ParseElement(ParseResStringRelation));
            parseElementTable.Add("resvaluerelation", new ParseElement(ParseResValueRelation));
            parseElementTable.Add("reshexrelation", new ParseElement(ParseResHexRelation));
        }

        protected virtual bool ParseLoadLogic2(XmlElement element)
        {
            // Passes the current setValCon, so a setvalcon or setvalcon2 element has to come
            // before loadlogic2 for it to receive a controller. The cast requires util to be an
            // EditParserUtilEx, or it throws InvalidCastException.
            bool ret = ((EditParserUtilEx)util).ParseLoadLogic2(element, editViewDataMan, editDataMan, viewManagerName, rowCon, setValCon);
            if (!ret)
            {
                lastError = util.LastError;
            }

            return ret;
        }

        protected virtual bool ParseSetValCon(XmlElement element)
        {
            string ad = element.GetAttribute("activedata");
            string glist = element.GetAttribute("gidlist");

            // Both attributes are required. A missing attribute reads as an empty string and fails
            // with code 289.
            if (ad.Equals("") || glist.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            int[] gidlist = ((EditParserUtilEx)util).MakeArrayEx(element, "gidlist", glist);

            if (gidlist == null)
            {
                lastError = util.LastError;
                return false;
            }

            setValCon = new SetValueController();
            // activedata is read as a decimal number with int.Parse, while the ids of setvalcon2
            // go through the hex parser.
            setValCon.SetActiveData(int.Parse(ad));
            setValCon.SetGidList(gidlist);

            ((GridEditViewDataManagerEx)editViewDataMan).AddSetValCon(setValCon);

            return true;
        }

        /// <summary>
        /// 設置値制御の解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected virtual bool ParseSetValCon2(XmlElement element)
        {
            string strAD = element.GetAttribute("activedata");
            string strTop = element.GetAttribute("topid");
            string strStep = element.GetAttribute("step");
            string strAmount = element.GetAttribute("amount");

            if (strAD.Equals("") || strTop.Equals("") || strStep.Equals("") || strAmount.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            // All three values are hex, and the ids form an arithmetic run. For example, topid
            // 0x100, step 2 and amount 3 give 0x100, 0x102 and 0x104, and amount 0 gives an empty
            // list.
            int topId = util.Int32ParseHex(strTop);
            int step = util.Int32ParseHex(strStep);
            int amount = util.Int32ParseHex(strAmount);

            int[] gidlist = new int[amount];
            int id = topId;
            for (int loop = 0; loop < amount; loop++)
            {
                gidlist[loop] = id;
                id += step;
            }

            setValCon = new SetValueController();
            setValCon.SetActiveData(int.Parse(strAD));
            setValCon.SetGidList(gidlist);

            ((GridEditViewDataManagerEx)editViewDataMan).AddSetValCon(setValCon);

            return true;
        }

        /// <summary>
        /// 相関リレーションの作成
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected virtual bool ParseRelationController(XmlElement element)
        {
            bool create;
            // A missing create attribute reads as "" and fails TryParse, so it reports 290.
            // TryParse accepts true and false in any letter case.
            if (!bool.TryParse(element.GetAttribute("create"), out create))
            {
                SetLastError(290);
                return false;
            }

            // create="false" is accepted but leaves relCon as it was.
            if (create)
            {
                relCon = new RelationControllerImpl(editViewDataMan);
            }

            return true;
        }

        /// <summary>
        /// ResStringRelationの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected virtual bool ParseResStringRelation(XmlElement element)
        {
            bool ret = ((EditParserUtilEx)util).ParseResStringRelation(element, editViewDataMan, relCon);
            if (!ret)
            {
                lastError = util.LastError;
            }
            return ret;
        }

        /// <summary>
        /// ResValueRelationの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected virtual bool ParseResValueRelation(XmlElement element)
        {
            bool ret = ((EditParserUtilEx)util).ParseResValueRelation(element, editViewDataMan, relCon);
            if (!ret)
            {
                lastError = util.LastError;
            }
            return ret;
        }

        /// <summary>
        /// ResHexRelationの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected virtual bool ParseResHexRelation(XmlElement element)
        {
            bool ret = ((EditParserUtilEx)util).ParseResHexRelation(element, editViewDataMan, relCon);
            if (!ret)
            {
                lastError = util.LastError;
            }
            return ret;
        }

        /// <summary>
        /// ラストエラー解析用コードの取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ラストエラー解析用コード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds fixed offsets to the code. For 289 (0x121) the result is 0x08000000 + 0x430000
            // + 0x121 = 0x08430121. The other parsers in this document use different middle
            // offsets, so the same code number still comes out distinct.
            return errorCode + (1 << 27) + 0x430000;
        }

        /// <summary>
        /// 最後におきたエラーの登録
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
