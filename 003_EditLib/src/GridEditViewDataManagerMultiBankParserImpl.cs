/*
 * Fills the cells of a grid view data manager from resource elements in which every data id is
 * qualified by a bank, stored as (bank << 16) + index. Every cell that is filled also gets the
 * ColumnsShowManagerImpl that Parse looks up from colshowname before base parsing begins. The Res*
 * overrides read hex attributes through util, fetch the cell at (col, row) from editViewDataMan,
 * cast it to the expected cell type and set its ids, limits and defaults. The plural and relation
 * forms walk an inclusive row range and raise the data index by one per row. A missing attribute
 * reports 290, a missing cell 4112, and any exception inside a handler 864.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace EditLib
{
    /// <summary>
    /// XML用のメソッドの追加を担当
    /// </summary>
    public class GridEditViewDataManagerMultiBankParserImpl : GridEditViewDataManager2ParserImpl
    {
        /// <summary>
        /// Looked up once per Parse call and copied onto every cell the handlers fill, so it has to
        /// be set before those handlers run.
        /// </summary>
        protected ColumnsShowManagerImpl colShowMan;

        /// <summary>
        /// GridEditViewDataManagerParserクラス
        /// </summary>
        public GridEditViewDataManagerMultiBankParserImpl()
        {
        }

        /// <summary>
        /// エレメントの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        public override bool Parse(XmlElement element)
        {
            // colshowname is checked before base.Parse, so an element without it fails with 289
            // and nothing else in the element is parsed.
            string colShowMgrName = element.GetAttribute("colshowname");

            if (colShowMgrName.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            // The lookup result is cast directly. A property of another type throws
            // InvalidCastException, which this method does not catch, and a null result leaves
            // colShowMan null for every cell.
            colShowMan = (ColumnsShowManagerImpl)doc.GetProperty(colShowMgrName);

            bool ret;

            // Base parsing starts only after colShowMan is assigned, so any handler it reaches
            // already sees this element's manager.
            ret = base.Parse(element);
            if (!ret)
            {
                return ret;
            }

            return true;
        }

        /// <summary>
        /// ResCommentの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResComment(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRow = element.GetAttribute("row");
                string strBank = element.GetAttribute("bank");
                string strIds = element.GetAttribute("ids");
                string strDatalen = element.GetAttribute("datalen");
                string defText = element.GetAttribute("defaulttext");
                string strlen = element.GetAttribute("strlen");

                // defaulttext is the only attribute read here that may be empty. Each of the
                // others must be present, or the method returns 290.
                if (strCol.Equals("") || strRow.Equals("") || strBank.Equals("") || strIds.Equals("") || strDatalen.Equals("") || strlen.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // col, row, bank, datalen and strlen are all read as hex, so "1A" means 26.
                int col = util.Int32ParseHex(strCol);
                int row = util.Int32ParseHex(strRow);
                int bank = util.Int32ParseHex(strBank);
                // Only the first entry of the ids list is used. If MakeArray returns null or an
                // empty array, the exception from [0] is caught and reported as 864.
                int ids = util.MakeArray(element, "ids")[0];
                int datalen = util.Int32ParseHex(strDatalen);
                int strLen = util.Int32ParseHex(strlen);

                // A null cell reports 4112. A cell of a different type makes the cast throw and
                // ends in 864, so the two codes tell these cases apart.
                TextCellInfo cell = (TextCellInfo)editViewDataMan.GetCellObject(col, row);

                if (cell == null)
                {
                    SetLastError(4112);
                    return false;
                }

                // The bank goes in the upper 16 bits and the index in the lower ones. For example,
                // bank 2 and index 0x15 give 0x20015. An index of 0x10000 or more overlaps the
                // bank bits.
                int id = (bank << 16) + ids;
                cell.Col = col;
                cell.Row = row;
                cell.Id = id;
                cell.DefaultText = defText;
                cell.DataLength = datalen;
                // strlen becomes the cell's MaxLength, while datalen becomes DataLength.
                cell.MaxLength = strLen;
                cell.ColShowMan = colShowMan;

                ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);

                return true;
            }
            catch
            {
                // The catch takes every exception from the parsing and casts above, hex parse
                // failures included, and reports all of them as 864.
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResStringの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResString(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRow = element.GetAttribute("row");
                string strBank = element.GetAttribute("bank");
                string strId = element.GetAttribute("id");
                string strDefault = element.GetAttribute("default");
                string strData = element.GetAttribute("data");

                if (strCol.Equals("") || strRow.Equals("") || strBank.Equals("") || strId.Equals("") || strDefault.Equals("") || strData.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 格納先リストの数保存
                string listLength = element.GetAttribute("listlength");
                // listlength is optional. When present it is read as decimal and must equal the
                // number of '|'-separated entries in data. For example, "A|B|C" needs listlength
                // 3, while 4 gives 290. A non-numeric listlength throws and ends in 864.
                if (!listLength.Equals(""))
                {
                    if (strData.Split('|').Length != int.Parse(listLength))
                    {
                        SetLastError(290);
                        return false;
                    }
                }

                int col = util.Int32ParseHex(strCol);
                int row = util.Int32ParseHex(strRow);
                int bank = util.Int32ParseHex(strBank);
                int id = util.Int32ParseHex(strId);
                // default is hex like the other numbers, so "10" stores 16.
                int defd = util.Int32ParseHex(strDefault);

                StringCellInfo cell = (StringCellInfo)editViewDataMan.GetCellObject(col, row);

                if (cell == null)
                {
                    SetLastError(4112);
                    return false;
                }

                // The combo list is set before any field is assigned. A rejected data string
                // returns the cell's own error code, and the Col, Row and Id assignments below are
                // skipped.
                if (!cell.SetComboList(strData))
                {
                    lastError = cell.LastError;
                    return false;
                }

                // Same bank packing as ParseResComment, here with a single hex id.
                int dataid = (bank << 16) + id;

                cell.Col = col;
                cell.Row = row;
                cell.Id = dataid;
                cell.Defdata = defd;
                cell.ColShowMan = colShowMan;

                ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResStringRelationの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResStringRelation(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRow = element.GetAttribute("row");
                string strRows = element.GetAttribute("rows");
                string strBank = element.GetAttribute("bank");
                string strId = element.GetAttribute("id");
                string strIds = element.GetAttribute("ids");
                string strDefault = element.GetAttribute("default");
                string strData = element.GetAttribute("data");
                string strRelationBank = element.GetAttribute("relationbank");
                string strRelationId = element.GetAttribute("relationid");
                string strRelationIds = element.GetAttribute("relationids");
                string strRelationValue = element.GetAttribute("relationvalue");

                // Each of the pairs row/rows, id/ids and relationid/relationids needs at least one
                // member. The remaining attributes are all required.
                if (strCol.Equals("") || (strRow.Equals("") && strRows.Equals("")) || strBank.Equals("") ||
                    (strId.Equals("") && strIds.Equals("")) || strDefault.Equals("") ||
                    strData.Equals("") || strRelationBank.Equals("") ||
                    (strRelationId.Equals("") && strRelationIds.Equals("")) || strRelationValue.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 格納先リストの数保存
                string listLength = element.GetAttribute("listlength");
                if (!listLength.Equals(""))
                {
                    // Same optional listlength check as ParseResString, applied once for the whole
                    // row range.
                    if (strData.Split('|').Length != int.Parse(listLength))
                    {
                        SetLastError(290);
                        return false;
                    }
                }

                int toprel, topid;
                int[] rows = new int[2];

                // rows takes priority over row when both are given. A single row becomes the range
                // [row, row], so the loop below runs once.
                if (!strRows.Equals(""))
                {
                    rows = util.MakeArray(element, "rows");
                }
                else
                {
                    rows[0] = util.Int32ParseHex(strRow);
                    rows[1] = rows[0];
                }

                // Likewise ids wins over id and relationids wins over relationid, and only the
                // first list entry is used as the starting index.
                if (!strIds.Equals(""))
                {
                    topid = util.MakeArray(element, "ids")[0];
                }
                else
                {
                    topid = util.Int32ParseHex(strId);
                }

                if (!strRelationIds.Equals(""))
                {
                    toprel = util.MakeArray(element, "relationids")[0];
                }
                else
                {
                    toprel = util.Int32ParseHex(strRelationId);
                }

                int col = util.Int32ParseHex(strCol);
                int bank = util.Int32ParseHex(strBank);
                int defd = util.Int32ParseHex(strDefault);
                int relationbank = util.Int32ParseHex(strRelationBank);
                int rdata = util.Int32ParseHex(strRelationValue);

                // Walks from rows[0] to rows[1] inclusive. If rows[0] is greater, no cell is
                // touched and the method still returns true. A failure partway through returns
                // false, while the cells of earlier rows keep the values already written.
                for (int loop = rows[0]; loop <= rows[1]; loop++)
                {
                    // The cell has to be a StringCellInfoRelationCellImpl that also implements
                    // IRelationCell, because the relation controller is attached through that
                    // interface.
                    StringCellInfoRelationCellImpl cell = (StringCellInfoRelationCellImpl)editViewDataMan.GetCellObject(col, loop);

                    if (cell == null)
                    {
                        SetLastError(4112);
                        return false;
                    }

                    if (!cell.SetComboList(strData))
                    {
                        lastError = cell.LastError;
                        return false;
                    }

                    ((IRelationCell)cell).SetController(relCon);

                    // Both indexes advance by one per row. For rows 2 to 4, bank 1, first id 0x20,
                    // relation bank 3 and first relation id 0x40, the rows get ids 0x10020,
                    // 0x10021, 0x10022 and relation ids 0x30040, 0x30041, 0x30042.
                    int dataid = (bank << 16) + topid++;
                    int relationid = (relationbank << 16) + toprel++;

                    cell.Col = col;
                    cell.Row = loop;
                    cell.Id = dataid;
                    cell.Defdata = defd;
                    cell.RelationId = relationid;
                    // The relation value is the same for every row in the range.
                    cell.RelationValue = rdata;
                    cell.ColShowMan = colShowMan;

                    ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResStringsの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResStrings(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRows = element.GetAttribute("rows");
                string strBank = element.GetAttribute("bank");
                string strIds = element.GetAttribute("ids");
                string strDefault = element.GetAttribute("default");
                string strData = element.GetAttribute("data");

                // Only the range form is accepted here, so rows and ids are both required and
                // there is no single-row fallback.
                if (strCol.Equals("") || strRows.Equals("") || strBank.Equals("") || strIds.Equals("") || strDefault.Equals("") || strData.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 格納先リストの数保存
                string listLength = element.GetAttribute("listlength");
                if (!listLength.Equals(""))
                {
                    if (strData.Split('|').Length != int.Parse(listLength))
                    {
                        SetLastError(290);
                        return false;
                    }
                }

                int col = util.Int32ParseHex(strCol);
                // rows[0] and rows[1] are taken as the first and last row, inclusive. Any further
                // entries are ignored.
                int[] rows = util.MakeArray(element, "rows");
                int bank = util.Int32ParseHex(strBank);
                int ids = util.MakeArray(element, "ids")[0];
                int defd = util.Int32ParseHex(strDefault);

                for (int loop = rows[0]; loop <= rows[1]; loop++)
                {
                    // Each row is checked on its own, so a gap in the range stops the loop with
                    // 4112 after the earlier rows have been filled.
                    StringCellInfo cell = (StringCellInfo)editViewDataMan.GetCellObject(col, loop);

                    if (cell == null)
                    {
                        SetLastError(4112);
                        return false;
                    }

                    if (!cell.SetComboList(strData))
                    {
                        lastError = cell.LastError;
                        return false;
                    }

                    // The index rises by one per row. For example, bank 0 and first index 5 over
                    // rows 1 to 3 give ids 5, 6 and 7.
                    int dataid = (bank << 16) + ids++;

                    cell.Col = col;
                    cell.Row = loop;
                    cell.Id = dataid;
                    cell.Defdata = defd;
                    cell.ColShowMan = colShowMan;

                    ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResValueの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResValue(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRow = element.GetAttribute("row");
                string strBank = element.GetAttribute("bank");
                string strId = element.GetAttribute("id");
                string strDefault = element.GetAttribute("default");
                string strMin = element.GetAttribute("min");
                string strMax = element.GetAttribute("max");
                string strDecimalPlaces = element.GetAttribute("decimalplaces");
                string strNumDigits = element.GetAttribute("numdigits");

                // numdigits is left out of this check because it is optional here.
                if (
                    strCol.Equals("") ||
                    strRow.Equals("") ||
                    strBank.Equals("") ||
                    strId.Equals("") ||
                    strDefault.Equals("") ||
                    strMin.Equals("") ||
                    strMax.Equals("") ||
                    strDecimalPlaces.Equals("")
                    )
                {
                    SetLastError(290);
                    return false;
                }

                int col = util.Int32ParseHex(strCol);
                int row = util.Int32ParseHex(strRow);
                int bank = util.Int32ParseHex(strBank);
                int id = util.Int32ParseHex(strId);
                int defd = util.Int32ParseHex(strDefault);
                // min and max are read as signed 32-bit values, unlike the hex cells, which read
                // them as unsigned.
                int min = util.Int32ParseHex(strMin);
                int max = util.Int32ParseHex(strMax);
                int dplace = util.Int32ParseHex(strDecimalPlaces);

                ValueCellInfo cell = (ValueCellInfo)editViewDataMan.GetCellObject(col, row);

                if (cell == null)
                {
                    SetLastError(4112);
                    return false;
                }

                int dataId = (bank << 16) + id;

                cell.Col = col;
                cell.Row = row;
                cell.Id = dataId;
                cell.Defdata = defd;
                cell.DecimalPlaces = dplace;
                cell.Min = min;
                cell.Max = max;
                cell.ColShowMan = colShowMan;

                // numdigits is applied only when it is given and only when the cell type
                // implements ICellDisplayDigits. Otherwise it is skipped without an error.
                if (!strNumDigits.Equals("") && (object)cell is ICellDisplayDigits)
                {
                    int digits = util.Int32ParseHex(strNumDigits);
                    ((ICellDisplayDigits)(object)cell).NumDigits = digits;
                }

                ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResValueRelationの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResValueRelation(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRow = element.GetAttribute("row");
                string strRows = element.GetAttribute("rows");
                string strBank = element.GetAttribute("bank");
                string strId = element.GetAttribute("id");
                string strIds = element.GetAttribute("ids");
                string strDefault = element.GetAttribute("default");
                string strMin = element.GetAttribute("min");
                string strMax = element.GetAttribute("max");
                string strDecimalPlaces = element.GetAttribute("decimalplaces");
                string strNumDigits = element.GetAttribute("numdigits");
                string strRelationBank = element.GetAttribute("relationbank");
                string strRelationId = element.GetAttribute("relationid");
                string strRelationIds = element.GetAttribute("relationids");
                string strRelationValue = element.GetAttribute("relationvalue");

                // Same rule as ParseResStringRelation: one member of each row/rows, id/ids and
                // relationid/relationids pair is needed, and everything else except numdigits is
                // required.
                if (
                    strCol.Equals("") ||
                    (strRow.Equals("") && strRows.Equals("")) ||
                    strBank.Equals("") ||
                    (strId.Equals("") && strIds.Equals("")) ||
                    strDefault.Equals("") ||
                    strMin.Equals("") ||
                    strMax.Equals("") ||
                    strDecimalPlaces.Equals("") ||
                    strRelationBank.Equals("") ||
                    (strRelationId.Equals("") && strRelationIds.Equals("")) ||
                    strRelationValue.Equals("")
                )
                {
                    SetLastError(290);
                    return false;
                }

                int topid, toprel;
                int[] rows = new int[2];

                if (!strRows.Equals(""))
                {
                    rows = util.MakeArray(element, "rows");
                }
                else
                {
                    rows[0] = util.Int32ParseHex(strRow);
                    rows[1] = rows[0];
                }

                if (!strIds.Equals(""))
                {
                    topid = util.MakeArray(element, "ids")[0];
                }
                else
                {
                    topid = util.Int32ParseHex(strId);
                }

                if (!strRelationIds.Equals(""))
                {
                    toprel = util.MakeArray(element, "relationids")[0];
                }
                else
                {
                    toprel = util.Int32ParseHex(strRelationId);
                }

                int col = util.Int32ParseHex(strCol);
                int bank = util.Int32ParseHex(strBank);
                int defd = util.Int32ParseHex(strDefault);
                int min = util.Int32ParseHex(strMin);
                int max = util.Int32ParseHex(strMax);
                int dplace = util.Int32ParseHex(strDecimalPlaces);
                int relationbank = util.Int32ParseHex(strRelationBank);
                int rdata = util.Int32ParseHex(strRelationValue);

                for (int loop = rows[0]; loop <= rows[1]; loop++)
                {
                    // The cell is cast to ValueCellInfo and later to IRelationCell, so it has to
                    // be both. Otherwise a cast throws and the method reports 864.
                    ValueCellInfo cell = (ValueCellInfo)editViewDataMan.GetCellObject(col, loop);

                    if (cell == null)
                    {
                        SetLastError(4112);
                        return false;
                    }

                    // Only the data index advances, and the relation id is the same for every row.
                    // For rows 0 to 2, bank 1, first id 0x10, relation bank 2 and relation index
                    // 5, the ids are 0x10010, 0x10011, 0x10012, and each row gets relation id
                    // 0x20005.
                    int dataId = (bank << 16) + topid++;
                    int relationId = (relationbank << 16) + toprel;

                    cell.Col = col;
                    cell.Row = loop;
                    cell.Id = dataId;
                    cell.Defdata = defd;
                    cell.Min = min;
                    cell.Max = max;
                    cell.DecimalPlaces = dplace;
                    cell.ColShowMan = colShowMan;

                    ((IRelationCell)(object)cell).RelationId = relationId;
                    ((IRelationCell)(object)cell).RelationValue = rdata;
                    ((IRelationCell)(object)cell).SetController(relCon);

                    // numdigits stays optional here and is applied per row only to cells that
                    // implement ICellDisplayDigits.
                    if (!strNumDigits.Equals("") && (object)cell is ICellDisplayDigits)
                    {
                        int digits = util.Int32ParseHex(strNumDigits);
                        ((ICellDisplayDigits)(object)cell).NumDigits = digits;
                    }

                    ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResValuesの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResValues(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRows = element.GetAttribute("rows");
                string strBank = element.GetAttribute("bank");
                string strIds = element.GetAttribute("ids");
                string strDefault = element.GetAttribute("default");
                string strMin = element.GetAttribute("min");
                string strMax = element.GetAttribute("max");
                string strDecimalPlaces = element.GetAttribute("decimalplaces");
                string strNumDigits = element.GetAttribute("numdigits");

                // Like ParseResStrings, only the range form is accepted, with rows and ids both
                // required and numdigits optional.
                if (
                    strCol.Equals("") ||
                    strRows.Equals("") ||
                    strBank.Equals("") ||
                    strIds.Equals("") ||
                    strDefault.Equals("") ||
                    strMin.Equals("") ||
                    strMax.Equals("") ||
                    strDecimalPlaces.Equals("")
                )
                {
                    SetLastError(290);
                    return false;
                }

                int col = util.Int32ParseHex(strCol);
                int[] rows = util.MakeArray(element, "rows");
                int bank = util.Int32ParseHex(strBank);
                // Only the first ids entry is read, and later rows count up from it.
                int ids = util.MakeArray(element, "ids")[0];
                int defd = util.Int32ParseHex(strDefault);
                int min = util.Int32ParseHex(strMin);
                int max = util.Int32ParseHex(strMax);
                int dplace = util.Int32ParseHex(strDecimalPlaces);

                for (int loop = rows[0]; loop <= rows[1]; loop++)
                {
                    ValueCellInfo cell = (ValueCellInfo)editViewDataMan.GetCellObject(col, loop);

                    if (cell == null)
                    {
                        SetLastError(4112);
                        return false;
                    }

                    // Same per-row increment as ParseResStrings, combined with the bank in the
                    // upper 16 bits.
                    int dataid = (bank << 16) + ids++;

                    cell.Col = col;
                    cell.Row = loop;
                    cell.Id = dataid;
                    cell.Defdata = defd;
                    cell.DecimalPlaces = dplace;
                    cell.Min = min;
                    cell.Max = max;
                    cell.ColShowMan = colShowMan;

                    if (!strNumDigits.Equals("") && (object)cell is ICellDisplayDigits)
                    {
                        int digits = util.Int32ParseHex(strNumDigits);
                        ((ICellDisplayDigits)(object)cell).NumDigits = digits;
                    }

                    ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResHexの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResHex(XmlElement element)
        {
            try
            {
                // The cell contents come from util.ParseResHex. The cast requires util to be an
                // EditParserUtil.
                bool ret = ((EditParserUtil)util).ParseResHex(element, editViewDataMan);
                if (!ret)
                {
                    lastError = util.LastError;
                    return ret;
                }

                // Runs after util.ParseResHex, so the bank-qualified Id and the ColShowMan it
                // writes are the values the cell ends up with. It requires col, row, bank and id
                // in every case.
                ret = BankIdAttributeAnalyze(element);
                if (!ret)
                {
                    lastError = util.LastError;
                    return ret;
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResHexRelationの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResHexRelation(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRow = element.GetAttribute("row");
                string strRows = element.GetAttribute("rows");
                string strBank = element.GetAttribute("bank");
                string strId = element.GetAttribute("id");
                string strIds = element.GetAttribute("ids");
                string strDefault = element.GetAttribute("default");
                string strMin = element.GetAttribute("min");
                string strMax = element.GetAttribute("max");
                string strDecimalPlaces = element.GetAttribute("decimalplaces");
                string strNumDigits = element.GetAttribute("numdigits");
                string strRelationBank = element.GetAttribute("relationbank");
                string strRelationId = element.GetAttribute("relationid");
                string strRelationIds = element.GetAttribute("relationids");
                string strRelationValue = element.GetAttribute("relationvalue");

                if (
                    strCol.Equals("") ||
                    (strRow.Equals("") && strRows.Equals("")) ||
                    strBank.Equals("") ||
                    (strId.Equals("") && strIds.Equals("")) ||
                    strDefault.Equals("") ||
                    strMin.Equals("") ||
                    strMax.Equals("") ||
                    strDecimalPlaces.Equals("") ||
                    strRelationBank.Equals("") ||
                    (strRelationId.Equals("") && strRelationIds.Equals("")) ||
                    strRelationValue.Equals("")
                )
                {
                    SetLastError(290);
                    return false;
                }

                int topid, toprel;
                int[] rows = new int[2];

                if (!strRows.Equals(""))
                {
                    rows = util.MakeArray(element, "rows");
                }
                else
                {
                    rows[0] = util.Int32ParseHex(strRow);
                    rows[1] = rows[0];
                }

                if (!strIds.Equals(""))
                {
                    topid = util.MakeArray(element, "ids")[0];
                }
                else
                {
                    topid = util.Int32ParseHex(strId);
                }

                if (!strRelationIds.Equals(""))
                {
                    toprel = util.MakeArray(element, "relationids")[0];
                }
                else
                {
                    toprel = util.Int32ParseHex(strRelationId);
                }

                int col = util.Int32ParseHex(strCol);
                int bank = util.Int32ParseHex(strBank);
                // default, min and max are unsigned here, so hex values above 0x7FFFFFFF such as
                // 0xFFFFFFFF fit. The cell receives them through DefViewData, UintMin and UintMax.
                uint defd = util.UInt32ParseHex(strDefault);
                int dplace = util.Int32ParseHex(strDecimalPlaces);
                uint min = util.UInt32ParseHex(strMin);
                uint max = util.UInt32ParseHex(strMax);
                int relationbank = util.Int32ParseHex(strRelationBank);
                int rdata = util.Int32ParseHex(strRelationValue);

                for (int loop = rows[0]; loop <= rows[1]; loop++)
                {
                    // Besides HexCellInfo, the cell has to implement IRelationCell and
                    // ICellDisplayDigits, since both interfaces are cast to further down. A failed
                    // cast ends in 864.
                    HexCellInfo cell = (HexCellInfo)editViewDataMan.GetCellObject(col, loop);

                    if (cell == null)
                    {
                        SetLastError(4112);
                        return false;
                    }

                    // As in ParseResValueRelation, the data index rises per row, while the
                    // relation id stays fixed at (relationbank << 16) plus the first relation
                    // index.
                    int dataId = (bank << 16) + topid++;
                    int relationId = (relationbank << 16) + toprel;

                    cell.Col = col;
                    cell.Row = loop;
                    cell.Id = dataId;
                    cell.DefViewData = defd;
                    cell.UintMin = min;
                    cell.UintMax = max;
                    cell.DecimalPlaces = dplace;
                    cell.ColShowMan = colShowMan;

                    ((IRelationCell)cell).RelationId = relationId;
                    ((IRelationCell)cell).RelationValue = rdata;
                    ((IRelationCell)cell).SetController(relCon);

                    // numdigits is not in the required-attribute check above, but a hex cell needs
                    // it (at least one digit), so a missing one fails the parse here with 864.
                    int digits = util.Int32ParseHex(strNumDigits);
                    ((ICellDisplayDigits)cell).NumDigits = digits;

                    ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// ResHexesの解析
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>結果</returns>
        protected override bool ParseResHexes(XmlElement element)
        {
            try
            {
                string strCol = element.GetAttribute("col");
                string strRows = element.GetAttribute("rows");
                string strBank = element.GetAttribute("bank");
                string strIds = element.GetAttribute("ids");
                string strDefault = element.GetAttribute("default");
                string strMin = element.GetAttribute("min");
                string strMax = element.GetAttribute("max");
                string strDecimalPlaces = element.GetAttribute("decimalplaces");
                string strNumDigits = element.GetAttribute("numdigits");

                // numdigits is not checked here, but it is parsed for every row below.
                if (
                    strCol.Equals("") ||
                    strRows.Equals("") ||
                    strBank.Equals("") ||
                    strIds.Equals("") ||
                    strDefault.Equals("") ||
                    strMin.Equals("") ||
                    strMax.Equals("") ||
                    strDecimalPlaces.Equals("")
                )
                {
                    SetLastError(290);
                    return false;
                }

                int col = util.Int32ParseHex(strCol);
                int[] rows = util.MakeArray(element, "rows");
                int bank = util.Int32ParseHex(strBank);
                int ids = util.MakeArray(element, "ids")[0];
                // Unsigned as in ParseResHexRelation, so the limits cover the full 32-bit hex
                // range.
                uint defd = util.UInt32ParseHex(strDefault);
                uint min = util.UInt32ParseHex(strMin);
                uint max = util.UInt32ParseHex(strMax);
                int dplace = util.Int32ParseHex(strDecimalPlaces);

                for (int loop = rows[0]; loop <= rows[1]; loop++)
                {
                    HexCellInfo cell = (HexCellInfo)editViewDataMan.GetCellObject(col, loop);

                    if (cell == null)
                    {
                        SetLastError(4112);
                        return false;
                    }

                    // For bank 1 and first index 0x30 over rows 0 to 1, the ids are 0x10030 and
                    // 0x10031.
                    int dataid = (bank << 16) + ids++;

                    cell.Col = col;
                    cell.Row = loop;
                    cell.Id = dataid;
                    cell.DefViewData = defd;
                    cell.DecimalPlaces = dplace;
                    cell.UintMin = min;
                    cell.UintMax = max;
                    cell.ColShowMan = colShowMan;

                    // Parsed again on each pass. A value the parser rejects fails on the first
                    // row, after that cell's other fields are set but before its digits are.
                    int digits = util.Int32ParseHex(strNumDigits);
                    ((ICellDisplayDigits)cell).NumDigits = digits;

                    ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Sets only the bank-qualified Id, ColShowMan and the tip overrides on the cell at (col,
        /// row). The cast to the base CellInfo lets it serve any cell type. It reports 290 for a
        /// missing attribute and 4112 for a missing cell. It has no catch of its own, so exceptions
        /// reach the caller, which in ParseResHex turns them into 864.
        /// </summary>
        protected virtual bool BankIdAttributeAnalyze(XmlElement element)
        {
            string strCol = element.GetAttribute("col");
            string strRow = element.GetAttribute("row");
            string strBank = element.GetAttribute("bank");
            string strId = element.GetAttribute("id");

            if (strCol.Equals("") || strRow.Equals("") || strBank.Equals("") || strId.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            int col = util.Int32ParseHex(strCol);
            int row = util.Int32ParseHex(strRow);
            int bank = util.Int32ParseHex(strBank);
            int id = util.Int32ParseHex(strId);

            CellInfo cell = (CellInfo) editViewDataMan.GetCellObject(col, row);

            if (cell == null)
            {
                SetLastError(4112);
                return false;
            }

            // For example, bank 3 and id 0x7 give 0x30007.
            int dataId = (bank << 16) + id;

            cell.Id = dataId;
            cell.ColShowMan = colShowMan;

            ((EditParserUtil)util).SetCellTipsOverwriteInfomation(element, cell);

            return true;
        }

        /// <summary>
        /// ラストエラー解析用コードの取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>ラストエラー解析用コード</returns>
        private int GetLastError(int errorCode)
        {
            // For 290 (0x122) this gives 0x08000000 + 0x4E0000 + 0x122 = 0x084E0122. Codes below
            // 0x10000 stay within the low 16 bits and do not touch the offset.
            return errorCode + (1 << 27) + 0x4E0000;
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
