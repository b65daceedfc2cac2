/*
 * Extends EditParserUtil with three more handlers for edit-view XML elements, reporting missing
 * attributes as code 290 and unparsable numbers as code 864 through the class-local SetLastError.
 * ParseLoadLogic2 creates one cell-logic object per row from an assembly and class named in the
 * element, wires it to the managers, controllers and document, and lets it parse the element. It
 * then registers the result under a column/row logic key. The three Parse…Relation methods create
 * no cells: they look up cells already held by the GridEditViewDataManager and give each its
 * position, id, default, limits and relation settings. Row ranges run inclusively between the two
 * values MakeArray returns, or cover one row.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    public class EditParserUtilEx : EditParserUtil
    {
        public EditParserUtilEx(IApplication app): base(app)
        {
        }

        public EditParserUtilEx(IDocument doc) : base(doc)
        {
        }

        /// <summary>
        /// Returns false with lastError set when attributes are missing or bad, when the class
        /// cannot be instantiated or when a created object fails to parse or to take its encoding;
        /// rows handled before such a failure stay registered.
        /// </summary>
        public virtual bool ParseLoadLogic2(XmlElement element, GridEditViewDataManager editViewDataMan,
                                            IEditDataManager editDataMan, string viewManagerName,
                                            RowController rowCon, SetValueController setValCon)
        {
            bool ret = false;

            // GetAttribute returns an empty string, not null, for an absent attribute, which is
            // why every check below compares with "".
            string logicassembly = element.GetAttribute("logicassembly");
            string logicclass = element.GetAttribute("logicclass");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string rows = element.GetAttribute("rows");
            string visible = element.GetAttribute("visible");
            string encoding = element.GetAttribute("encoding");

            if (logicassembly.Equals("") || logicclass.Equals("") || col.Equals("") || (row.Equals("") && rows.Equals("")))
            {
                SetLastError(290);
                return false;
            }

            int rowMin = 0;
            int rowMax = 0;
            // rows wins over row when both are given; MakeArray's first and second entries are
            // inclusive bounds, e.g. if it yields {2,4}, rows 2, 3 and 4 each get their own logic
            // object.
            if (rows != "")
            {
                int[] indexes = MakeArray(rows);
                rowMin = indexes[0];
                rowMax = indexes[1];
            }
            else
            {
                try
                {
                    // Convert.ToInt32 throws on text that is not a whole number or is out of Int32
                    // range; both cases become code 864.
                    rowMin = Convert.ToInt32(row);
                }
                catch
                {
                    SetLastError(864);
                    return false;
                }
                // A single row is a one-element range, so the loop runs once.
                rowMax = rowMin;
            }
            
            for (int i = rowMin; i <= rowMax; i++)
            {
                // A fresh instance is made for every row, so rows never share one logic object or
                // its state.
                object rapidEditInfo = AssemblyManager.GetInstance().CreateInstance(logicassembly, logicclass);

                // A null from CreateInstance is reported as code 256 and stops the whole range.
                if (rapidEditInfo == null)
                {
                    SetLastError(256);
                    return false;
                }

                ((CellInfoParserBaseImpl)rapidEditInfo).SetEditDataManager(editDataMan);
                ((CellInfoParserBaseImpl)rapidEditInfo).SetViewManagerName(viewManagerName);
                ((CellInfoParserBaseImpl)rapidEditInfo).SetRowController(rowCon);
                // Only these four parser types receive the SetValueController; other types still
                // get the edit data manager, view manager name and row controller above. All
                // wiring is done before Parse is called below.
                if (rapidEditInfo is StringCellInfo2ParserImpl)
                {
                    ((StringCellInfo2ParserImpl)rapidEditInfo).SetValController(setValCon);
                }
                else if(rapidEditInfo is ValueCellInfo2ParserImpl)
                {
                    ((ValueCellInfo2ParserImpl)rapidEditInfo).SetValController(setValCon);
                }
                else if(rapidEditInfo is ValueCellInfo3ParserImpl)
                {
                    ((ValueCellInfo3ParserImpl)rapidEditInfo).SetValController(setValCon);
                }
                else if(rapidEditInfo is ValueCellInfo3RelationCellParserImpl)
                {
                    ((ValueCellInfo3RelationCellParserImpl)rapidEditInfo).SetValController(setValCon);
                }

                ((IDocumentSetter)rapidEditInfo).SetDocument(doc);
                // Every row's instance parses the same element; the row number itself is not
                // passed to it, only used for the key below.
                ret = ((IParser)rapidEditInfo).Parse(element);

                if (!ret)
                {
                    // The loaded object's own error code is passed through unchanged, without this
                    // class's offset.
                    lastError = ((ILastError)rapidEditInfo).LastError;
                    return false;
                }

                // The parse result is what gets registered; the enabled, override, visible and
                // encoding attributes below adjust it first.
                object parseSyn = ((IParser)rapidEditInfo).GetParseSynsesisObject();

                string enabled = element.GetAttribute("enabled");
                // enabled and override apply only when the result is a CellInfo. Convert.ToBoolean
                // accepts only true or false, ignoring case and surrounding spaces, and throws on
                // anything else; no catch surrounds it here.
                if (!enabled.Equals("") && parseSyn is CellInfo)
                {
                    bool enabled_b = Convert.ToBoolean(enabled);
                    ((CellInfo)parseSyn).Enable = enabled_b;
                }

                string cellOverride = element.GetAttribute("override");
                if (!cellOverride.Equals("") && parseSyn is CellInfo)
                {
                    bool cellOverride_b = Convert.ToBoolean(cellOverride);
                    ((CellInfo)parseSyn).Override = cellOverride_b;
                }

                if (visible != "")
                {
                    ((CellInfo)parseSyn).Visible = Convert.ToBoolean(visible);
                }

                // Encoding applies only to TextCellInfo results; a rejected encoding ends the
                // method with that object's LastError.
                if (encoding != "" && parseSyn is TextCellInfo)
                {
                    ret = ((TextCellInfo)parseSyn).SetEncoding(encoding);
                    if (!ret)
                    {
                        lastError = ((TextCellInfo)parseSyn).LastError;
                        return false;
                    }
                }

                // col is converted once per row inside the loop and, when a row controller was
                // supplied, becomes its ColMax; e.g. col="5" sets ColMax to 5.
                int colnum = 0;
                try
                {
                    colnum = Convert.ToInt32(col);
                    if (rowCon != null)
                    {
                        rowCon.ColMax = colnum;
                    }
                }
                catch
                {
                    SetLastError(864);
                    return false;
                }

                // The key comes from MakeLogicKey with the column and the current row, the helper
                // the celldata handlers also use, so an enable entry for the same column and row
                // yields the same key.
                string logickey = MakeLogicKey(colnum, i);
                ret = editViewDataMan.AddCellLogic(logickey, parseSyn);
                if (!ret)
                {
                    lastError = editViewDataMan.LastError;
                }
            }

            return ret;
        }

        /// <summary>
        /// Turns existing StringCellInfoRelationCellImpl cells in one column and a row range into
        /// relation cells: each gets a combo list from data, the unrelated values, its position,
        /// id, default, relation id and value, the relation controller and tips overrides from the
        /// element. Required are col, row or rows, id or ids, default, data, relationid or
        /// relationids, and relationvalue. Failures give 290 for a missing attribute, 864 for a bad
        /// number, 4112 for a missing cell, or the cell's own error for a rejected combo list.
        /// </summary>
        public virtual bool ParseResStringRelation(XmlElement element,
                                                   GridEditViewDataManager editViewDataMan,
                                                   RelationControllerImpl relCon)
        {
            bool ret = true;

            string relationId = element.GetAttribute("relationid");
            string relationids = element.GetAttribute("relationids");
            string relationValue = element.GetAttribute("relationvalue");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string rows = element.GetAttribute("rows");
            string id = element.GetAttribute("id");
            string ids = element.GetAttribute("ids");
            string deflt = element.GetAttribute("default");
            string data = element.GetAttribute("data");
            string unrelatedValue = element.GetAttribute("unrelatedvalue");
            string unrelatedValueRange = element.GetAttribute("unrelatedvaluerange");
            
            if (col.Equals("") ||
                (row.Equals("") && rows.Equals("")) ||
                (id.Equals("") && ids.Equals("")) ||
                deflt.Equals("") ||
                data.Equals("") ||
                (relationId.Equals("") && relationids.Equals("")) ||
                relationValue.Equals(""))
            {
                SetLastError(290);
                ret = false;
            }
            else
            {
                int rowMin = 0;
                int rowMax = 0;
                int idMin = 0;
                int relationIdMin = 0;

                bool existIds = false;
                bool existRelationIds = false;

                if (!rows.Equals(""))
                {
                    int[] rowIndexes = MakeArray(rows);
                    rowMin = rowIndexes[0];
                    rowMax = rowIndexes[1];
                }
                else
                {
                    if (!int.TryParse(row, out rowMin))
                    {
                        SetLastError(864);
                        ret = false;
                        goto err_exit;
                    }
                    rowMax = rowMin;
                }

                // With ids only the first value from MakeArray is read: it is the first row's id
                // and grows by one per row below. With a single id every row in the range shares
                // it.
                if (!ids.Equals(""))
                {
                    int[] idIndexes = MakeArray(ids);
                    idMin = idIndexes[0];
                    existIds = true;
                }
                else if (!int.TryParse(id, out idMin))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                // Relation ids follow the same rule as ids: a list gives consecutive values from
                // its first entry, a single relationid is shared by all rows.
                if (!relationids.Equals(""))
                {
                    int[] relationIdIndexes = MakeArray(relationids);
                    relationIdMin = relationIdIndexes[0];
                    existRelationIds = true;
                }
                else if (!int.TryParse(relationId, out relationIdMin))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                int relationValue_i = 0, cellPosCol = 0, defVal = 0;

                // The || chain stops at the first text that does not parse; all three cases give
                // code 864.
                if (!int.TryParse(relationValue, out relationValue_i) ||
                    !int.TryParse(col, out cellPosCol) ||
                    !int.TryParse(deflt, out defVal))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                // A missing cell ends the loop with code 4112; cells configured in earlier rows
                // keep their settings.
                for (int posRow = rowMin; posRow <= rowMax; posRow++)
                {
                    // The cast needs the cell at this column and row to be a
                    // StringCellInfoRelationCellImpl; any other non-null type throws
                    // InvalidCastException.
                    StringCellInfoRelationCellImpl cellInfo = (StringCellInfoRelationCellImpl)editViewDataMan.GetCellObject(cellPosCol, posRow);
                    if (cellInfo == null)
                    {
                        SetLastError(4112);
                        ret = false;
                        break;
                    }
                    
                    // The combo list is set before any other property; a rejection ends the loop
                    // with the cell's own error.
                    if (!cellInfo.SetComboList(data))
                    {
                        lastError = cellInfo.LastError;
                        ret = false;
                        break;
                    }

                    ((IRelationCell)cellInfo).SetController(relCon);

                    // The unrelated-value list is rebuilt for each row from both attributes, so
                    // every cell in the range gets the same values, the separated list first and
                    // the expanded range after it; nothing here removes duplicates.
                    List<int> unrelatedValueList = new List<int>();
                    if (!unrelatedValue.Equals(""))
                    {
                        unrelatedValueList.AddRange(MakeArraySeparater(unrelatedValue));
                    }
                    if (!unrelatedValueRange.Equals(""))
                    {
                        unrelatedValueList.AddRange(MakeArrayRange(unrelatedValueRange));
                    }
                    if (unrelatedValueList.Count > 0)
                    {
                        foreach (int unrelatedValue_i in unrelatedValueList)
                        {
                            cellInfo.AddUnrelatedValue(unrelatedValue_i);
                        }

                    }

                    cellInfo.Col = cellPosCol;
                    cellInfo.Row = posRow;
                    cellInfo.Id = idMin;
                    cellInfo.Defdata = defVal;
                    cellInfo.RelationId = relationIdMin;
                    cellInfo.RelationValue = relationValue_i;

                    // Worked example: ids starting at 100 with rows 2 to 4 give ids 100, 101 and
                    // 102; relation ids advance the same way only when relationids was given.
                    if (existIds)
                    {
                        idMin++;
                    }

                    if (existRelationIds)
                    {
                        relationIdMin++;
                    }
                    // Tips overrides are read from the same element for each cell after all other
                    // settings.
                    SetCellTipsOverwriteInfomation(element, cellInfo);
                }

            }
        // Each early parse failure jumps here with ret already false; the missing-attribute branch
        // and the row loop reach it by falling through.
        err_exit:
            return ret;
        }

        /// <summary>
        /// Same flow as ParseResStringRelation for ValueCellInfo cells, without combo list or
        /// unrelated values but with required integer min, max and decimalplaces, and an optional
        /// numdigits that is applied only to cells implementing ICellDisplayDigits.
        /// </summary>
        public virtual bool ParseResValueRelation(XmlElement element,
                                                  GridEditViewDataManager editViewDataMan,
                                                  RelationControllerImpl relCon)
        {
            bool ret = true;

            string relationId = element.GetAttribute("relationid");
            string relationids = element.GetAttribute("relationids");
            string relationValue = element.GetAttribute("relationvalue");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string rows = element.GetAttribute("rows");
            string id = element.GetAttribute("id");
            string ids = element.GetAttribute("ids");
            string deflt = element.GetAttribute("default");
            string min = element.GetAttribute("min");
            string max = element.GetAttribute("max");
            string decimalPlaces = element.GetAttribute("decimalplaces");
            string numDigits = element.GetAttribute("numdigits");

            if (col.Equals("") ||
                (row.Equals("") && rows.Equals("")) ||
                (id.Equals("") && ids.Equals("")) ||
                deflt.Equals("") ||
                min.Equals("") ||
                max.Equals("") ||
                decimalPlaces.Equals("") ||
                (relationId.Equals("") && relationids.Equals("")) ||
                relationValue.Equals(""))
            {
                SetLastError(290);
                ret = false;
            }
            else
            {
                int rowMin = 0;
                int rowMax = 0;
                int idMin = 0;
                int relationIdMin = 0;

                bool existIds = false;
                bool existRelationIds = false;

                if (!rows.Equals(""))
                {
                    int[] rowIndexes = MakeArray(rows);
                    rowMin = rowIndexes[0];
                    rowMax = rowIndexes[1];
                }
                else
                {
                    if (!int.TryParse(row, out rowMin))
                    {
                        SetLastError(864);
                        ret = false;
                        goto err_exit;
                    }
                    rowMax = rowMin;
                }

                if (!ids.Equals(""))
                {
                    int[] idIndexes = MakeArray(ids);
                    idMin = idIndexes[0];
                    existIds = true;
                }
                else if (!int.TryParse(id, out idMin))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                if (!relationids.Equals(""))
                {
                    int[] relationIdIndexes = MakeArray(relationids);
                    relationIdMin = relationIdIndexes[0];
                    existRelationIds = true;
                }
                else if (!int.TryParse(relationId, out relationIdMin))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                int relationValue_i = 0, cellPosCol = 0, defVal = 0, min_i = 0, max_i = 0, decimalPlaces_i = 0;

                if (!int.TryParse(relationValue, out relationValue_i) ||
                    !int.TryParse(col, out cellPosCol) ||
                    !int.TryParse(min, out min_i) ||
                    !int.TryParse(max, out max_i) ||
                    !int.TryParse(decimalPlaces, out decimalPlaces_i))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                // default is left out of the TryParse chain above; Int32ParseHex converts it, so
                // how bad text is handled there is up to that helper.
                defVal = Int32ParseHex(deflt);

                for (int posRow = rowMin; posRow <= rowMax; posRow++)
                {
                    ValueCellInfo cellInfo = (ValueCellInfo)editViewDataMan.GetCellObject(cellPosCol, posRow);
                    if (cellInfo == null)
                    {
                        SetLastError(4112);
                        ret = false;
                        break;
                    }

                    ((IRelationCell)cellInfo).RelationId = relationIdMin;
                    ((IRelationCell)cellInfo).RelationValue = relationValue_i;
                    ((IRelationCell)cellInfo).SetController(relCon);
                    cellInfo.Col = cellPosCol;
                    cellInfo.Row = posRow;
                    cellInfo.Id = idMin;
                    cellInfo.Defdata = defVal;
                    cellInfo.DecimalPlaces = decimalPlaces_i;
                    cellInfo.Min = min_i;
                    cellInfo.Max = max_i;
                    // Convert.ToInt32 on numdigits throws on text that is not a number, and no
                    // catch surrounds it here.
                    if (!numDigits.Equals("") && cellInfo is ICellDisplayDigits)
                    {
                        ((ICellDisplayDigits)cellInfo).NumDigits = Convert.ToInt32(numDigits);
                    }

                    if (existIds)
                    {
                        idMin++;
                    }

                    if (existRelationIds)
                    {
                        relationIdMin++;
                    }
                    SetCellTipsOverwriteInfomation(element, cellInfo);
                }

            }
        err_exit:
            return ret;
        }

        /// <summary>
        /// Variant for HexCellInfo cells: min and max are parsed as unsigned 32-bit values into
        /// UintMin and UintMax, default goes through UInt32ParseHex into DefViewData, and numdigits
        /// is required and set on every cell through ICellDisplayDigits.
        /// </summary>
        public virtual bool ParseResHexRelation(XmlElement element,
                                                GridEditViewDataManager editViewDataMan,
                                                RelationControllerImpl relCon)
        {
            bool ret = true;

            string relationId = element.GetAttribute("relationid");
            string relationids = element.GetAttribute("relationids");
            string relationValue = element.GetAttribute("relationvalue");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string rows = element.GetAttribute("rows");
            string id = element.GetAttribute("id");
            string ids = element.GetAttribute("ids");
            string deflt = element.GetAttribute("default");
            string min = element.GetAttribute("min");
            string max = element.GetAttribute("max");
            string decimalPlaces = element.GetAttribute("decimalplaces");
            string numDigits = element.GetAttribute("numdigits");

            if (col.Equals("") ||
                (row.Equals("") && rows.Equals("")) ||
                numDigits.Equals("") ||
                (id.Equals("") && ids.Equals("")) ||
                deflt.Equals("") ||
                min.Equals("") ||
                max.Equals("") ||
                decimalPlaces.Equals("") ||
                (relationId.Equals("") && relationids.Equals("")) ||
                relationValue.Equals(""))
            {
                SetLastError(290);
                ret = false;
            }
            else
            {
                int rowMin = 0;
                int rowMax = 0;
                int idMin = 0;
                int relationIdMin = 0;

                bool existIds = false;
                bool existRelationIds = false;

                if (!rows.Equals(""))
                {
                    int[] rowIndexes = MakeArray(rows);
                    rowMin = rowIndexes[0];
                    rowMax = rowIndexes[1];
                }
                else
                {
                    if (!int.TryParse(row, out rowMin))
                    {
                        SetLastError(864);
                        ret = false;
                        goto err_exit;
                    }
                    rowMax = rowMin;
                }

                if (!ids.Equals(""))
                {
                    int[] idIndexes = MakeArray(ids);
                    idMin = idIndexes[0];
                    existIds = true;
                }
                else if (!int.TryParse(id, out idMin))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                if (!relationids.Equals(""))
                {
                    int[] relationIdIndexes = MakeArray(relationids);
                    relationIdMin = relationIdIndexes[0];
                    existRelationIds = true;
                }
                else if (!int.TryParse(relationId, out relationIdMin))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                int relationValue_i = 0, cellPosCol = 0, decimalPlaces_i = 0;
                uint defVal = 0, min_ui = 0, max_ui = 0;

                // uint.TryParse rejects negative text, so min="-1" fails with code 864.
                if (!int.TryParse(relationValue, out relationValue_i) ||
                    !int.TryParse(col, out cellPosCol) ||
                    !uint.TryParse(min, out min_ui) ||
                    !uint.TryParse(max, out max_ui) ||
                    !int.TryParse(decimalPlaces, out decimalPlaces_i))
                {
                    SetLastError(864);
                    ret = false;
                    goto err_exit;
                }

                defVal = UInt32ParseHex(deflt);

                for (int posRow = rowMin; posRow <= rowMax; posRow++)
                {
                    // The cast needs a HexCellInfo at each position, and the interface cast below
                    // also needs it to implement ICellDisplayDigits.
                    HexCellInfo cellInfo = (HexCellInfo)editViewDataMan.GetCellObject(cellPosCol, posRow);
                    if (cellInfo == null)
                    {
                        SetLastError(4112);
                        ret = false;
                        break;
                    }
                    
                    ((IRelationCell)cellInfo).RelationId = relationIdMin;
                    ((IRelationCell)cellInfo).RelationValue = relationValue_i;
                    ((IRelationCell)cellInfo).SetController(relCon);
                    cellInfo.Col = cellPosCol;
                    cellInfo.Row = posRow;
                    cellInfo.Id = idMin;
                    cellInfo.DefViewData = defVal;
                    cellInfo.DecimalPlaces = decimalPlaces_i;
                    cellInfo.UintMin = min_ui;
                    cellInfo.UintMax = max_ui;
                    ((ICellDisplayDigits)cellInfo).NumDigits = Convert.ToInt32(numDigits);

                    if (existIds)
                    {
                        idMin++;
                    }

                    if (existRelationIds)
                    {
                        relationIdMin++;
                    }
                    SetCellTipsOverwriteInfomation(element, cellInfo);
                }

            }
        err_exit:
            return ret;
        }

        /// <summary>
        /// Moves a local error code into this class's range by adding two fixed offsets; e.g. 290
        /// becomes 136249634. The other classes use the same first offset with a different second
        /// one.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 2031616;
        }

        /// <summary>
        /// Stores the shifted code in the inherited lastError field that callers read through
        /// LastError.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
