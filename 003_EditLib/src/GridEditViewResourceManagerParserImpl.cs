/*
 * Parses a grid resource XML element into a GridEditViewResourceManager and stores it on the
 * document under the element's keyname attribute. Parse builds the manager, stores it with
 * doc.SetProperty, gives it the document's default tooltip wrapper if one exists, creates the
 * ParserUtil, and then hands over to the base parser. The constructor registers ParseGridRes under
 * the name "gridres" in parseElementTable. ParseGridRes reads fixed rows and columns, row, column
 * and cell tips, and numbered ranges of fixed rows or columns, and adds each one to the manager
 * that Parse created. Errors go into lastError with this parser's position added.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// グリッド編集表示リソース解析を行うクラスです。
    /// </summary>
    public class GridEditViewResourceManagerParserImpl : GridEditViewResourceManagerBaseParserImpl
    {
        /// <summary>
        /// グリッド編集表示リソース解析を行うクラスの新しいインスタンスを初期化します。
        /// </summary>
        public GridEditViewResourceManagerParserImpl() : base()
        {
            // The handler is keyed by element name. ParseGridRes casts synthesisObject to the
            // manager, so it assumes Parse has already created it.
            parseElementTable.Add("gridres", new ParseElement(ParseGridRes));
        }
        /// <summary>
        /// XMLの解析を行います。
        /// </summary>
        /// <param name="element">解析するXMLの要素</param>
        /// <returns>解析に成功した場合はtrue。それ以外はfalse。</returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared so that any error reported later comes only from this parse.
            lastError = 0;

            string keyname = element.GetAttribute("keyname");
            // An absent keyname attribute reads as an empty string, so a missing name and an empty
            // name both fail here, before any object is created.
            if (keyname.Equals(""))
            {
                SetLastError((int)(ErrorType.FUNC_XML_ERROR_NODEVALUE));
                return false;
            }

            synthesisObject = new GridEditViewResourceManager();

            // The manager is stored on the document before the base parse runs, so it stays
            // registered even if a later element fails. If the document refuses it, the document's
            // own error code is copied.
            bool ret = doc.SetProperty(keyname, synthesisObject);
            if (ret == false)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }
            // A missing property, or one of another type, gives null through as, and the manager
            // then keeps its own wrapper setting.
            TextAutoWrapper defaultWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
            if (defaultWrapper != null)
            {
                ((ITextAutoWrapperSettable)synthesisObject).SetTextAutoWrapper(defaultWrapper);
            }
            // Created before base.Parse because ParseGridRes converts the tips text through util.
            util = new ParserUtil(doc);

            ret = base.Parse(element);
            return ret;
        }
        /// <summary>
        /// 解析結果のオブジェクトを取得します。
        /// </summary>
        /// <returns>解析結果のオブジェクト。</returns>
        public override Object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        /// <summary>
        /// グリッド編集表示リソース解析を行います。
        /// </summary>
        /// <param name="element">解析するXMLの要素</param>
        /// <returns>解析に成功した場合はtrue。それ以外はfalse。</returns>
        protected virtual bool ParseGridRes(XmlElement element)
        {
            string fixedRow = element.GetAttribute("fixedrow");		//	<実参照>
            string fixedCol = element.GetAttribute("fixedcol");		//	<実参照>
            string rowTips = element.GetAttribute("rowtips");		//	<実参照>
            string colTips = element.GetAttribute("coltips");		//	<実参照>

            string fixedRows = element.GetAttribute("fixedrows");	//	<配列参照>
            string fixedCols = element.GetAttribute("fixedcols");	//	<配列参照>
            string rows = element.GetAttribute("rows");				//	<配列参照>
            string cols = element.GetAttribute("cols");				//	<配列参照>

            string tips = element.GetAttribute("tips");				//	<セル Tips 参照>
            string row = element.GetAttribute("row");				//	<セル Tips 参照>
            string col = element.GetAttribute("col");				//	<セル Tips 参照>
            string visible = element.GetAttribute("visible");

            // The visible attribute is left out of this test, so an element that carries only
            // visible has nothing to add and fails with the no-value code.
            if (fixedRow.Equals("") 
                && fixedCol.Equals("")
                && rowTips.Equals("")
                && colTips.Equals("")
                && fixedRows.Equals("")
                && fixedCols.Equals("")
                && rows.Equals("")
                && cols.Equals("")
                && tips.Equals("")
                && row.Equals("")
                && col.Equals(""))
            {
                SetLastError((int)(ErrorType.FUNC_XML_ERROR_NODEVALUE));
                return false;
            }

            GridEditViewResourceManager viewResourceManager = (GridEditViewResourceManager)synthesisObject;
            bool ret = true;
            // Each attribute group is handled on its own, so one element may add several items.
            // The first failure jumps to lErr, and the items already added stay in the manager.
            if (fixedRow != "")
            {
                if (visible == "")
                {
                    ret = viewResourceManager.AddFixedRow(fixedRow);
                }
                else
                {
                    // Convert.ToBoolean accepts True or False in any letter case; any other text
                    // throws FormatException.
                    bool bVisible = Convert.ToBoolean(visible);
                    ret = viewResourceManager.AddFixedRow(fixedRow, bVisible);
                }
                if (ret == false)
                {
                    goto lErr;
                }
            }

            if (fixedCol != "")
            {
                if (visible == "")
                {
                    ret = viewResourceManager.AddFixedCol(fixedCol);
                }
                else
                {
                    bool bVisible = Convert.ToBoolean(visible);
                    ret = viewResourceManager.AddFixedCol(fixedCol, bVisible);
                }
                if (ret == false)
                {
                    goto lErr;
                }
            }

            if (rowTips != "")
            {
                ret = viewResourceManager.AddRowTips(util.ConvertDecimalPoint(rowTips));
                if (ret == false)
                {
                    goto lErr;
                }
            }

            if (colTips != "")
            {
                ret = viewResourceManager.AddColTips(util.ConvertDecimalPoint(colTips));
                if (ret == false)
                {
                    goto lErr;
                }
            }

            // A cell tip is added only when tips, row and col are all present. The manager takes
            // the column index before the row index.
            if (tips != "" && row != "" && col != "")
            {
                ret = viewResourceManager.AddRowColTips(
                    Convert.ToInt32(col), Convert.ToInt32(row), util.ConvertDecimalPoint(tips));
                if (ret == false)
                {
                    goto lErr;
                }
            }

            // Expands a numbered range: fixedrows "R" with rows "1-3" adds the keys R1, R2 and R3.
            // A start above the end adds nothing and leaves ret true.
            if (fixedRows != "" && rows != "")
            {
                int[] numList = MakeArray(rows);
                // MakeArray has already set its own code, but lErr replaces it with the
                // non-correspond code because ret is false.
                if (numList == null)
                {
                    ret = false;
                    goto lErr;
                }
                for (int num = numList[0]; num <= numList[1]; num++)
                {
                    string key = fixedRows + num.ToString();
                    ret = viewResourceManager.AddFixedRow(key);
                    if (ret == false) break;
                }
                if (ret == false)
                {
                    goto lErr;
                }
            }

            if (fixedCols != "" && cols != "")
            {
                int[] numList = MakeArray(cols);
                if (numList == null)
                {
                    ret = false;
                }
                else
                {
                    for (int num = numList[0]; num <= numList[1]; num++)
                    {
                        string key = fixedCols + num.ToString();
                        ret = viewResourceManager.AddFixedCol(key);
                        if (ret == false) break;
                    }
                }
            }

        // Every failure arrives here with ret false and is reported as one code, whichever step
        // failed.
        lErr:

            if (ret == false)
            {
                SetLastError((int)(ErrorType.FUNC_XML_ERROR_NONCORRESPOND));
            }

            return ret;
        }

        /// <summary>
        /// 配列番号を変換します。
        /// </summary>
        /// <param name="data">配列の範囲を示すXML属性値</param>
        /// <returns>変換後の配列</returns>
        protected virtual int[] MakeArray(string data)
        {
            // Expects exactly one hyphen. "2-5" gives {2, 5}, while "5" or "-1-3" split into the
            // wrong number of parts and fail with the no-value code.
            try
            {
                string[] numDataList = data.Split('-');
                if (numDataList.Length != 2)
                {
                    SetLastError((int)(ErrorType.FUNC_XML_ERROR_NODEVALUE));
                    return null;
                }
                // A part that is empty or not an integer, as in "2-", throws, and the catch
                // reports it as a data type error.
                int start = Convert.ToInt32(numDataList[0]);
                int end = Convert.ToInt32(numDataList[1]);
                return new int[] { start, end };
            }
            catch
            {
                SetLastError((int)(ErrorType.FUNC_XML_ERROR_DATTYPE));
                return null;
            }
        }

        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        /// <returns>エラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // The final code is the raw error code plus the error severity and the module and
            // function positions, so it marks this parser as the source.
            int pos = (int)ModulePos.POS_EDITLIB + (int)FunctionPos.POS_GRIDRES;
            return (errorCode + ((int)SeverityPos.Error) + pos);
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">発生したエラーのエラーコード。</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
