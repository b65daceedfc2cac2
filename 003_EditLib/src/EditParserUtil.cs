/*
 * Turns attributes of XML definition elements into settings on grid cell objects, and reports any
 * failure as a code in LastError. ParseLoadLogic creates one logic object per row from a named
 * assembly and class, lets it parse the element, and stores the result in a
 * GridEditViewDataManager under a ROW/COL key. The ParseRes* methods look up cells that the
 * manager already holds by column and row, and fill in ids, defaults, limits, combo lists and
 * digit counts. Range attributes such as "3-5" go through MakeArray. ParseCellCommon keeps shared
 * text attributes on the parser itself, and each cell-filling ParseRes* method ends by calling
 * SetCellTipsOverwriteInfomation, which copies per-element or stored values onto the cell.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// Instances carry state between calls: the last error code and the shared attribute values set
    /// by ParseCellCommon. Those values stay in effect as fallbacks for every later
    /// SetCellTipsOverwriteInfomation call until ParseCellCommon runs again.
    /// </summary>
    public class EditParserUtil : ParserUtil
    {
        /// <summary>
        /// These are the prefixes of the cell logic keys built by MakeLogicKey, with the row part
        /// first; column 2 row 5 gives "ROW5COL2".
        /// </summary>
        protected const string CELLKEY_COL = "COL";
        protected const string CELLKEY_ROW = "ROW";

        /// <summary>
        /// In this class the string properties below are written only by ParseCellCommon through
        /// reflection, and SetCellTipsOverwriteInfomation reads them back as fallbacks. Each name
        /// also appears in cellObjectPropatyNameList, and its lowercase form is the XML attribute
        /// name, so UnitMarkLeft is read from "unitmarkleft".
        /// </summary>
        protected string UnitMarkLeft { get; set; }
        protected string UnitMarkRight { get; set; }
        protected string UnitText { get; set; }
        protected string UnitRangeLabel { get; set; }
        protected string RangeLabel { get; set; }
        protected string RangeMarkLabel { get; set; }

        protected string ModifierText { get; set; }
        protected string InvalidRange { get; set; }

        protected string JoinChar { get; set; }
        protected string LineLength { get; set; }

        protected string DataSupplement { get; set; }

        protected string TextLengthLabel { get; set; }

        protected string InitValueLabel { get; set; }

        protected string RangeSupplementMark { get; set; }

        protected string JoinLineIndent { get; set; }

        /// <summary>
        /// These names drive both reflection passes. ParseCellCommon looks each one up as a
        /// non-public property of the parser, and SetCellTipsOverwriteInfomation looks it up as a
        /// public property of the cell. A name with no matching property on either side is skipped
        /// silently, so adding a shared attribute needs a protected string property and an entry
        /// here with exactly the same spelling.
        /// </summary>
        protected List<string> cellObjectPropatyNameList = new List<string>
        {"UnitMarkLeft","UnitMarkRight","UnitText","UnitRangeLabel","RangeLabel","RangeMarkLabel","ModifierText","InvalidRange","JoinChar","LineLength","DataSupplement","TextLengthLabel","InitValueLabel","RangeSupplementMark","JoinLineIndent"};


        /// <summary>
        /// Both constructors only pass their argument on to ParserUtil.
        /// </summary>
        public EditParserUtil(IApplication app)
            : base(app)
        {
        }

        public EditParserUtil(IDocument doc)
            : base(doc)
        {
        }

        /// <summary>
        /// Array変換(分割文字 = |)
        /// </summary>
        /// <param name="data">16進数文字列 要素数=1以上 データセパレーター=|</param>
        /// <returns>整数値のArray値</returns>
        public virtual int[] MakeArraySeparater(string data)
        {
            // Any exception while splitting or parsing, including one from a null data, ends in
            // error 0x360 and a null return, so callers have to check for null.
            try
            {
                // Each '|' separated piece becomes one element, in order, so the array length
                // equals the piece count; "1|2|3" gives three entries.
                string[] strNums = data.Split('|');
                int[] nums = new int[strNums.Length];
                int index = 0;

                foreach (string str in strNums)
                {
                    nums[index] = Int32ParseHex(str);
                    index++;
                }

                return nums;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return null;
            }

        }

        /// <summary>
        /// Array変換(1-3形式)
        /// </summary>
        /// <param name="data">10進数文字列 要素数=2 データセパレーター=-</param>
        /// <returns>整数値のArray値</returns>
        public virtual int[] MakeArrayRange(string data)
        {
            try
            {
                // MakeArray returns null for a malformed range. Indexing that null then throws,
                // which lands in the catch and replaces MakeArray's 0x122 with 0x360.
                int[] row = MakeArray(data);
                int rowTop = row[0];
                // Both bounds are inclusive: "3-6" gives length 6 - 3 + 1 = 4 and the values 3, 4,
                // 5, 6. "5-4" gives an empty array, and an end more than one below the start makes
                // a negative length, whose exception is caught as 0x360.
                int[] values = new int[row[1] - rowTop + 1];

                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = rowTop + i;
                }

                return values;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return null;
            }

        }

        /// <summary>
        /// Array変換
        /// </summary>
        /// <param name="data">10進数文字列 要素数=2 データセパレーター=-</param>
        /// <returns>整数値のArray値</returns>
        public virtual int[] MakeArray(string data)
        {
            try
            {
                // Because the split is on '-', neither value can be negative. "-1-3" yields three
                // pieces and fails with 0x122, while "1-3" gives {1, 3}.
                string[] strNums = data.Split('-');

                if (strNums.Length != 2)
                {
                    SetLastError(0x122); // 属性値不正
                    return null;
                }

                // Convert.ToInt32 parses decimal text. An empty piece, as from "1-", throws
                // FormatException and ends in 0x360.
                int num1 = Convert.ToInt32(strNums[0]);
                int num2 = Convert.ToInt32(strNums[1]);

                // The values keep their written order, and the method does not check that the
                // first value is not greater than the second.
                int[] ret = new int[] { num1, num2 };

                return ret;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return null;
            }

        }

        /// <summary>
        /// Array変換 【その他-Exパーサー等で使用】
        /// </summary>
        /// <param name="element"></param>
        /// <param name="attr"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual int[] MakeArrayEx(XmlElement element, string attr, string data)
        {
            try
            {
                // data is used only for this check. The returned array comes from the MakeArray
                // overload that takes the element and the attribute name.
                if (!MakeArrayInpuChk(data))
                {
                    return null;
                }

                return MakeArray(element, attr);
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return null;
            }
        }

        /// <summary>
        /// 入力不正チェック
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected virtual bool MakeArrayInpuChk(string data)
        {
            // Besides digits, only the first character of the current culture's decimal separator
            // and the first character of its negative sign are allowed, so the result depends on
            // the machine's regional settings.
            string strDecSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string strMinusSign = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
            char[] charDecSep = strDecSep.ToCharArray();
            char[] charMinusSign = strMinusSign.ToCharArray();


            // This uses the same two-part split as MakeArray, and a wrong piece count sets 0x122
            // and returns false.
            string[] strNums = data.Split('-');

            if (strNums.Length != 2)
            {
                SetLastError(0x122); // 属性値不正
                return false;
            }

            // The split consumes '-', so the negative-sign allowance only matters when the
            // culture's sign is a different character. Empty pieces pass because their inner loop
            // never runs; "1-" is accepted here.
            foreach (string str in strNums)
            {
                foreach (char c in str.ToCharArray())
                {
                    // Char.IsDigit also accepts digits from other scripts. Any other character,
                    // such as a space or a letter, sets 0x360 and stops the check at the first
                    // offending character.
                    if (!Char.IsDigit(c) && (c != charDecSep[0] && c != charMinusSign[0]))
                    {
                        SetLastError(0x360); // Array内の値を正常に取得できない
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// CellObjectKey作成
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public virtual string MakeLogicKey(int col, int row)
        {
            // The COL marker keeps the two numbers apart, so column 12 row 1 ("ROW1COL12") and
            // column 2 row 11 ("ROW11COL2") stay distinct keys.
            return CELLKEY_ROW + row + CELLKEY_COL + col;
        }

        /// <summary>
        /// セルロジック解析
        /// </summary>
        /// <param name="element">セルの解析対象XmlElement</param>
        /// <param name="editViewDataMan">載せ替え対象のGridEditViewDataManager</param>
        /// <param name="editDataMan">iniファイルIO用管理クラス(MEXE02.dllの内容より変更不可)</param>
        /// <param name="viewManagerName">セルの解析対象GridEditViewDataManager名</param>
        /// <param name="rowCon">gridの行をコントロールするコントローラー</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseLoadLogic(XmlElement element, GridEditViewDataManager editViewDataMan, IEditDataManager editDataMan, string viewManagerName, RowController rowCon)
        {
            // ret holds the latest result. If the row range is empty because its end is below its
            // start, the loop never runs and false is returned without any error being set.
            bool ret = false;

            // An absent attribute reads as an empty string. logicassembly, logicclass, col, and at
            // least one of row or rows are required; otherwise the error is 0x122.
            string logicAssembly = element.GetAttribute("logicassembly");
            string logicClass = element.GetAttribute("logicclass");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string rows = element.GetAttribute("rows");

            //属性値が足りない場合はエラー
            if (logicAssembly.Equals("") || logicClass.Equals("") || col.Equals("") || (row.Equals("") && rows.Equals("")))
            {
                SetLastError(0x122); // 属性値不正
                return false;
            }

            int row1 = 0;
            int row2 = 0;

            // rows takes precedence over row when both are given, and "2-4" sets row1 = 2 and row2
            // = 4. When MakeArray returns null it has already set the error.
            if (rows != "")
            {
                int[] tmpRows = MakeArray(rows);

                if (tmpRows == null)
                {
                    return false;
                }

                row1 = tmpRows[0];
                row2 = tmpRows[1];
            }
            else
            {
                try
                {
                    row1 = Convert.ToInt32(row);
                }
                catch
                {
                    SetLastError(0x360); // Array内の値を正常に取得できない
                    return false;
                }

                // A single row makes the loop run once, with row1 equal to row2.
                row2 = row1;
            }

            // Each row gets its own freshly created logic object, but every one of them parses the
            // same element. The row number only reaches the storage key, not the parser.
            for (int rowNum = row1; rowNum <= row2; rowNum++)
            {
                // The created object must be a CellInfoParserBaseImpl that also implements
                // IDocumentSetter, IParser and ILastError. The setters run before Parse, so the
                // parser already holds the data manager, view name, row controller and document
                // while it parses.
                object obj = AssemblyManager.GetInstance().CreateInstance(logicAssembly, logicClass);

                ((CellInfoParserBaseImpl)obj).SetEditDataManager(editDataMan);
                ((CellInfoParserBaseImpl)obj).SetViewManagerName(viewManagerName);

                ((CellInfoParserBaseImpl)obj).SetRowController(rowCon);

                ((IDocumentSetter)obj).SetDocument(doc);
                // On failure the parser's own error code is copied, so the caller sees the cause.
                // Objects stored for earlier rows stay stored.
                ret = ((IParser)obj).Parse(element);

                if (!ret)                                           //解析に失敗した場合は、エラーを返して解析終了
                {
                    LastError = ((ILastError)((IParser)obj)).LastError;
                    return false;
                }

                //CellInfoに対する解析と、そうでないケースを区別する
                object tmpObj = ((IParser)obj).GetParseSynsesisObject();

                // Whatever GetParseSynsesisObject returns is what gets stored. The enabled and
                // override attributes are applied only when that object is a CellInfo, and
                // Convert.ToBoolean accepts "true" or "false" in any case.
                string attrEnabled = element.GetAttribute("enabled");

                if (!attrEnabled.Equals("") && tmpObj is CellInfo)
                {
                    bool enabled = Convert.ToBoolean(attrEnabled);

                    ((CellInfo)tmpObj).Enable = enabled;
                }

                string attrOverride = element.GetAttribute("override");

                if (!attrOverride.Equals("") && tmpObj is CellInfo)
                {
                    bool ecolumnoverride = Convert.ToBoolean(attrOverride);

                    ((CellInfo)tmpObj).Override = ecolumnoverride;
                }

                // The column is parsed inside the loop, so a bad col fails only after the first
                // row's object has parsed. rowCon.ColMax receives this column and is overwritten
                // on every row and every call.
                int columnNum = 0;

                try
                {
                    columnNum = Convert.ToInt32(col);

                    if (rowCon != null)
                    {
                        rowCon.ColMax = columnNum;
                    }
                }
                catch
                {
                    SetLastError(0x360); // Array内の値を正常に取得できない
                    return false;
                }

                string logicKey = MakeLogicKey(columnNum, rowNum);

                // A failed add copies the manager's error into lastError, but the loop goes on.
                // The return value reflects only the last row's add.
                ret = editViewDataMan.AddCellLogic(logicKey, tmpObj);                 //CellObjectを保存

                if (!ret)
                {
                    lastError = editViewDataMan.LastError;
                }
            }

            return ret;
        }

        /// <summary>
        /// リソースファイルの解析
        /// </summary>
        /// <param name="element">リソースファイルの解析対象XmlElement</param>
        /// <param name="xmlDoc">ロードしたリソースファイル</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResource(XmlElement element, out XmlDocument xmlDoc)
        {
            // The file attribute is taken relative to xmlRootPath and joined to it with a
            // backslash.
            string resFileName = xmlRootPath + @"\" + element.GetAttribute("file");

            //リソースファイルを読込む
            xmlDoc = new XmlDocument();

            try
            {
                // xmlDoc is assigned before loading, so on failure the caller still receives an
                // empty document together with false and error 288 (0x120).
                xmlDoc.Load(resFileName);
            }
            catch
            {
                SetLastError(288);  //(0x120)  XMLロードでエラーが発生した
                return false;
            }

            return true;
        }

        /// <summary>
        /// 文字列の解析
        /// </summary>
        /// <param name="element">文字列の解析対象XmlElement</param>
        /// <param name="editViewDataMan">文字列要素を解析した結果のStringCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResString(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // Every step, including the casts and the number parsing, is inside the try. A cell of
            // a type other than StringCellInfo, or non-numeric col, row, id or default, therefore
            // ends in 0x360.
            try
            {
                string col = element.GetAttribute("col");
                string row = element.GetAttribute("row");
                string id = element.GetAttribute("id");
                string def = element.GetAttribute("default");
                string data = element.GetAttribute("data");

                //属性値が足りない場合はエラー
                if (col.Equals("") || row.Equals("") || id.Equals("") || def.Equals("") || data.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                // listlength is optional. When present it must equal the number of '|' separated
                // items, so data "a|b|c" needs listlength 3, or the error is 0x122; a non-numeric
                // listlength throws and gives 0x360.
                string numStr = element.GetAttribute("listlength");

                if (!numStr.Equals(""))
                {
                    string[] dataset = data.Split('|');

                    if (dataset.Length != int.Parse(numStr))
                    {
                        SetLastError(0x122); // 属性値不正
                        return false;
                    }
                }

                // The cell must already exist in editViewDataMan at this column and row; a null
                // result gives 0x1010.
                StringCellInfo cinfo = (StringCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                if (cinfo == null)
                {
                    SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                    return false;
                }

                bool ret = false;

                // The combo list is set before Col, Row, Id and Defdata. A rejected list therefore
                // leaves those untouched and passes on the cell's own error.
                ret = cinfo.SetComboList(data);

                if (!ret)
                {
                    LastError = cinfo.LastError;
                    return false;
                }

                // id and default are read as decimal here, unlike the numeric cells, whose
                // defaults go through Int32ParseHex.
                cinfo.Col = Convert.ToInt32(col);
                cinfo.Row = Convert.ToInt32(row);
                cinfo.Id = Convert.ToInt32(id);
                cinfo.Defdata = Convert.ToInt32(def);

                SetCellTipsOverwriteInfomation(element, cinfo);

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行の文字列要素の解析 【その他-Exパーサーで使用】
        /// </summary>
        /// <param name="element">文字列の解析対象XmlElement</param>
        /// <param name="editViewDataMan">文字列要素を解析した結果のStringCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResStrings(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // This takes the same attributes as ParseResString, but rows is a range and ids is a
            // range of which only the first number is used. rows "3-5" with ids "10-12" give the
            // three cells the ids 10, 11 and 12.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string ids = element.GetAttribute("ids");
                string def = element.GetAttribute("default");
                string data = element.GetAttribute("data");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || ids.Equals("") || def.Equals("") || data.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                string numStr = element.GetAttribute("listlength");

                if (!numStr.Equals(""))
                {
                    string[] dataset = data.Split('|');

                    if (dataset.Length != int.Parse(numStr))
                    {
                        SetLastError(0x122); // 属性値不正
                        return false;
                    }
                }


                int c = Convert.ToInt32(col);
                // For a malformed ids or rows range MakeArray returns null. Indexing it throws, so
                // the error reported is 0x360 rather than 0x122.
                int i = MakeArray(ids)[0];
                int[] rw = MakeArray(rows);

                // Cells are changed row by row, so a failure at a later row leaves the earlier
                // cells already updated.
                for (int r = rw[0]; r <= rw[1]; r++)
                {
                    StringCellInfo cinfo = (StringCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(r));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    bool ret = false;

                    ret = cinfo.SetComboList(data);

                    if (!ret)
                    {
                        LastError = cinfo.LastError;
                        return false;
                    }

                    cinfo.Col = c;
                    cinfo.Row = r;
                    cinfo.Id = i++;
                    // default is parsed again as decimal with int.Parse for each row.
                    cinfo.Defdata = int.Parse(def);

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行で指定したIdが連続している場合の文字列要素の解析 【許容-Exパーサーで使用】
        /// </summary>
        /// <param name="element">文字列の解析対象XmlElement</param>
        /// <param name="editViewDataMan">文字列要素を解析した結果のStringCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResStrings2(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // Here the ids come from an arithmetic series instead of consecutive numbers, and
            // listlength is required and always checked against the '|' item count.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string topid = element.GetAttribute("topid");
                string step = element.GetAttribute("step");
                string amount = element.GetAttribute("amount");
                string def = element.GetAttribute("default");
                string listlength = element.GetAttribute("listlength");
                string data = element.GetAttribute("data");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || topid.Equals("") || step.Equals("") || amount.Equals("") ||
                    def.Equals("") || listlength.Equals("") || data.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                string[] dataset = data.Split('|');

                if (dataset.Length != int.Parse(listlength))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                // シフト用IDの生成
                int int_topid = Int32ParseHex(topid);
                // topid, step and amount go through Int32ParseHex, and the series holds amount
                // entries of topid + i * step. Parsed values 100, 10 and 3 give {100, 110, 120}; a
                // negative amount throws and gives 0x360.
                int int_step = Int32ParseHex(step);
                int int_amount = Int32ParseHex(amount);

                // 戻り値となるIDの配列
                int[] return_id = new int[int_amount];

                // 配列の定義
                int start_id = int_topid;

                for (int i = 0; i < int_amount; i++)
                {
                    return_id[i] = start_id;
                    start_id = start_id + int_step;
                }

                int int_col = Convert.ToInt32(col);
                int[] int_rows = MakeArray(rows);

                // The row number indexes the series directly: row r takes return_id[r], not the
                // entry for its position in the range. With the series above, rows "1-2" get 110
                // and 120, and any row outside 0 to amount - 1 throws and ends in 0x360.
                for (int r = int_rows[0]; r <= int_rows[1]; r++)
                {
                    StringCellInfo cinfo = (StringCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(r));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    bool ret = false;

                    ret = cinfo.SetComboList(data);

                    if (!ret)
                    {
                        LastError = cinfo.LastError;
                        return false;
                    }

                    cinfo.Col = int_col;
                    cinfo.Row = r;
                    cinfo.Id = return_id[r];
                    cinfo.Defdata = int.Parse(def);

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }


        /// <summary>
        /// Int数値要素の解析
        /// </summary>
        /// <param name="element">Int数値要素の解析対象XmlElement</param>
        /// <param name="editViewDataMan">Int数値要素を解析した結果のValueCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResValue(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // numdigits is optional here. col, row, id, default, min, max and decimalplaces are
            // required.
            try
            {
                string col = element.GetAttribute("col");
                string row = element.GetAttribute("row");
                string id = element.GetAttribute("id");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string decimalplaces = element.GetAttribute("decimalplaces");
                string numdigits = element.GetAttribute("numdigits");

                //属性値が足りない場合はエラー
                if (col.Equals("") || row.Equals("") || id.Equals("") || def.Equals("") || min.Equals("") || max.Equals("") || decimalplaces.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                // The cell is cast to ValueCellInfo. A cell of another type throws and is reported
                // as 0x360, and a missing cell gives 0x1010.
                ValueCellInfo cinfo = (ValueCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                if (cinfo == null)
                {
                    SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                    return false;
                }


                cinfo.Col = Convert.ToInt32(col);
                cinfo.Row = Convert.ToInt32(row);
                cinfo.Id = Convert.ToInt32(id);
                // Id and DecimalPlaces are decimal, while Defdata, Min and Max go through
                // Int32ParseHex. The default is not compared against the limits.
                cinfo.Defdata = Int32ParseHex(def);

                cinfo.DecimalPlaces = Convert.ToInt32(decimalplaces);

                cinfo.Min = Int32ParseHex(min);
                cinfo.Max = Int32ParseHex(max);

                // NumDigits is set only when the attribute is present and the cell implements
                // ICellDisplayDigits; otherwise the cell keeps its current value.
                if (!numdigits.Equals("") && cinfo is ICellDisplayDigits)
                {
                    ((ICellDisplayDigits)cinfo).NumDigits = Convert.ToInt32(numdigits);
                }

                SetCellTipsOverwriteInfomation(element, cinfo);

                return true;

            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行のInt数値要素の解析 【その他-Exパーサーで使用】
        /// </summary>
        /// <param name="element">Int数値要素の解析対象XmlElement</param>
        /// <param name="editViewDataMan">Int数値要素を解析した結果のValueCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResValues(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // This is the multi-row form of ParseResValue. Every attribute except numdigits is
            // parsed once before the loop, and the first number of ids becomes the first row's id,
            // increasing by one per row.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string ids = element.GetAttribute("ids");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string decimalplaces = element.GetAttribute("decimalplaces");
                string numdigits = element.GetAttribute("numdigits");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || ids.Equals("") || def.Equals("") || min.Equals("") || max.Equals("") || decimalplaces.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                int int_col = Convert.ToInt32(col);

                int int_decimalplaces = Convert.ToInt32(decimalplaces);

                int int_min = Int32ParseHex(min);
                int int_max = Int32ParseHex(max);

                int int_ids = MakeArray(ids)[0];
                int int_defdata = Int32ParseHex(def);

                int[] int_rows = MakeArray(rows);

                for (int row = int_rows[0]; row <= int_rows[1]; row++)
                {
                    ValueCellInfo cinfo = (ValueCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    cinfo.Col = int_col;
                    cinfo.Row = row;
                    cinfo.Id = int_ids++;
                    cinfo.Defdata = int_defdata;

                    cinfo.DecimalPlaces = int_decimalplaces;

                    cinfo.Min = int_min;
                    cinfo.Max = int_max;

                    // numdigits is parsed again for each row.
                    if (!numdigits.Equals("") && cinfo is ICellDisplayDigits)
                    {
                        ((ICellDisplayDigits)cinfo).NumDigits = Convert.ToInt32(numdigits);
                    }

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行で指定したIdが連続している場合のInt数値要素の解析 【許容-Exパーサーで使用】
        /// </summary>
        /// <param name="element">Int数値要素の解析対象XmlElement</param>
        /// <param name="editViewDataMan">Int数値要素を解析した結果のValueCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResValues2(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // This combines ParseResValues with the id series of ParseResStrings2, and numdigits
            // stays optional.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string topid = element.GetAttribute("topid");
                string step = element.GetAttribute("step");
                string amount = element.GetAttribute("amount");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string decimalplaces = element.GetAttribute("decimalplaces");
                string numdigits = element.GetAttribute("numdigits");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || topid.Equals("") || step.Equals("") || amount.Equals("") ||
                    def.Equals("") || min.Equals("") || max.Equals("") || decimalplaces.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                // シフト用IDの生成
                int int_topid = Int32ParseHex(topid);
                // The series is built the same way as in ParseResStrings2: amount entries starting
                // at topid and spaced by step.
                int int_step = Int32ParseHex(step);
                int int_amount = Int32ParseHex(amount);

                // 戻り値となるIDの配列
                int[] return_id = new int[int_amount];

                // 配列の定義
                int start_id = int_topid;

                for (int i = 0; i < int_amount; i++)
                {
                    return_id[i] = start_id;
                    start_id = start_id + int_step;
                }

                int int_col = Convert.ToInt32(col);

                int int_decimalplaces = Convert.ToInt32(decimalplaces);

                int int_min = Int32ParseHex(min);
                int int_max = Int32ParseHex(max);

                // default is parsed as decimal here, while ParseResValues sends the same attribute
                // through Int32ParseHex.
                int int_defdata = Convert.ToInt32(def);

                int[] int_rows = MakeArray(rows);

                for (int row = int_rows[0]; row <= int_rows[1]; row++)
                {
                    ValueCellInfo cinfo = (ValueCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    cinfo.Col = int_col;
                    cinfo.Row = row;
                    // The series is indexed by row number, so every row in the range must be below
                    // amount, or the error is 0x360.
                    cinfo.Id = return_id[row];
                    cinfo.Defdata = int_defdata;

                    cinfo.DecimalPlaces = int_decimalplaces;

                    cinfo.Min = int_min;
                    cinfo.Max = int_max;

                    if (!numdigits.Equals("") && cinfo is ICellDisplayDigits)
                    {
                        ((ICellDisplayDigits)cinfo).NumDigits = Convert.ToInt32(numdigits);
                    }

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行でネットワークアドレスマネージャの文字列要素の解析 【その他-Exパーサーで使用】
        /// </summary>
        /// <param name="element">文字列の解析対象XmlElement</param>
        /// <param name="editViewDataMan">文字列要素を解析した結果のStringCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResAddmanStrings(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // This is the range form for network-address memo cells. Each cell gets a consecutive
            // id, the shared default and limits, and the same NetworkAddressManager instance.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string ids = element.GetAttribute("ids");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string addresman = element.GetAttribute("addresman");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || ids.Equals("") || def.Equals("") || min.Equals("") || max.Equals("") || addresman.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                int c = Convert.ToInt32(col);

                int int_min = Int32ParseHex(min);
                int int_max = Int32ParseHex(max);

                int i = MakeArray(ids)[0];
                int int_def_data = Int32ParseHex(def);

                int[] rw = MakeArray(rows);

                // addresman names a document property whose value is cast to
                // NetworkAddressManager. A null result gives 0x122, and a value of another type
                // throws and becomes 0x360.
                NetworkAddressManager networkAddressMan = (NetworkAddressManager)doc.GetProperty(addresman);

                if (networkAddressMan == null)
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                // Only ids, default, limits and the manager are set here; no combo list or digit
                // count is set for these cells.
                for (int r = rw[0]; r <= rw[1]; r++)
                {
                    NetworkAddressMemoCellInfo cinfo = (NetworkAddressMemoCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(r));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    cinfo.Col = c;
                    cinfo.Row = r;
                    cinfo.Id = i++;
                    cinfo.Defdata = int_def_data;
                    cinfo.Min = int_min;
                    cinfo.Max = int_max;

                    cinfo.NetworkAddressMan = networkAddressMan;

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// Adds 0x0802 in the upper 16 bits to the local code: 0x122 becomes 0x08020122 and 0x360
        /// becomes 0x08020360. The decimal 288 used by ParseResource equals 0x120 and becomes
        /// 0x08020120.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x0800 * 0x00010000 + 0x0002 * 0x00010000);
        }

        /// <summary>
        /// Being private, this is used only by this class's own methods.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

        /// <summary>
        /// UInt16Hex数値要素の解析
        /// </summary>
        /// <param name="element">UInt16Hex数値要素の解析対象XmlElement</param>
        /// <param name="editViewDataMan">UInt16Hex数値要素を解析した結果のHexCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResHex(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // Unlike ParseResValue, numdigits is required here, and NumDigits is set directly on
            // the HexCellInfo.
            try
            {
                string col = element.GetAttribute("col");
                string row = element.GetAttribute("row");
                string id = element.GetAttribute("id");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string decimalplaces = element.GetAttribute("decimalplaces");
                string numdigits = element.GetAttribute("numdigits");

                //属性値が足りない場合はエラー
                if (col.Equals("") || row.Equals("") || id.Equals("") || def.Equals("") || numdigits.Equals("") || min.Equals("") || max.Equals("") || decimalplaces.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                HexCellInfo cinfo = (HexCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                if (cinfo == null)
                {
                    SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                    return false;
                }

                cinfo.Col = Convert.ToInt32(col);
                cinfo.Row = Convert.ToInt32(row);
                cinfo.Id = Convert.ToInt32(id);
                // DefViewData, UintMin and UintMax are unsigned values from UInt32ParseHex, while
                // id and decimalplaces are decimal.
                cinfo.DefViewData = UInt32ParseHex(def);

                cinfo.DecimalPlaces = Convert.ToInt32(decimalplaces);

                cinfo.UintMin = UInt32ParseHex(min);
                cinfo.UintMax = UInt32ParseHex(max);
                cinfo.NumDigits = Convert.ToInt32(numdigits);

                SetCellTipsOverwriteInfomation(element, cinfo);

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行のUInt16Hex数値要素の解析 【その他-Exパーサー等で使用】
        /// </summary>
        /// <param name="element">UInt16Hex数値要素の解析対象XmlElement</param>
        /// <param name="editViewDataMan">UInt16Hex数値要素を解析した結果のHexCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResHexes(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // This is the range form of ParseResHex, with consecutive ids starting from the first
            // number of ids. Every value except numdigits is parsed once before the loop.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string ids = element.GetAttribute("ids");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string decimalplaces = element.GetAttribute("decimalplaces");
                string numdigits = element.GetAttribute("numdigits");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || ids.Equals("") || def.Equals("") || numdigits.Equals("") || min.Equals("") || max.Equals("") || decimalplaces.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }
                int int_col = Convert.ToInt32(col);

                int int_decimalplaces = Convert.ToInt32(decimalplaces);

                uint uint_min = UInt32ParseHex(min);
                uint uint_max = UInt32ParseHex(max);

                int int_ids = MakeArray(ids)[0];

                uint uint_def = UInt32ParseHex(def);

                int[] int_rows = MakeArray(rows);

                for (int row = int_rows[0]; row <= int_rows[1]; row++)
                {
                    HexCellInfo cinfo = (HexCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    cinfo.Col = int_col;
                    cinfo.Row = row;
                    cinfo.Id = int_ids++;
                    cinfo.DefViewData = uint_def;

                    cinfo.DecimalPlaces = int_decimalplaces;

                    cinfo.UintMin = uint_min;
                    cinfo.UintMax = uint_max;
                    cinfo.NumDigits = Convert.ToInt32(numdigits);

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 複数行で指定したIdが連続している場合のUInt16Hex数値要素の解析
        /// </summary>
        /// <param name="element">UInt16Hex数値要素の解析対象XmlElement</param>
        /// <param name="editViewDataMan">UInt16Hex数値要素を解析した結果のHexCellInfoを保存するGridEditViewDataManager</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseResHexes2(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // This is the id-series form of ParseResHexes. numdigits is required but is applied
            // only to cells that implement ICellDisplayDigits.
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string topid = element.GetAttribute("topid");
                string step = element.GetAttribute("step");
                string amount = element.GetAttribute("amount");
                string def = element.GetAttribute("default");
                string min = element.GetAttribute("min");
                string max = element.GetAttribute("max");
                string decimalplaces = element.GetAttribute("decimalplaces");
                string numdigits = element.GetAttribute("numdigits");

                //属性値が足りない場合はエラー
                if (col.Equals("") || rows.Equals("") || topid.Equals("") || step.Equals("") || amount.Equals("") || numdigits.Equals("") ||
                    def.Equals("") || min.Equals("") || max.Equals("") || decimalplaces.Equals(""))
                {
                    SetLastError(0x122); // 属性値不正
                    return false;
                }

                // シフト用IDの生成
                int int_topid = Int32ParseHex(topid);
                int int_step = Int32ParseHex(step);
                int int_amount = Int32ParseHex(amount);

                // 戻り値となるIDの配列
                int[] return_id = new int[int_amount];

                // 配列の定義
                int start_id = int_topid;

                for (int i = 0; i < int_amount; i++)
                {
                    return_id[i] = start_id;
                    start_id = start_id + int_step;
                }

                int int_col = Convert.ToInt32(col);

                int int_decimalplaces = Convert.ToInt32(decimalplaces);

                uint uint_min = UInt32ParseHex(min);
                uint uint_max = UInt32ParseHex(max);

                uint uint_def = UInt32ParseHex(def);

                int[] int_rows = MakeArray(rows);

                for (int row = int_rows[0]; row <= int_rows[1]; row++)
                {
                    HexCellInfo cinfo = (HexCellInfo)editViewDataMan.GetCellObject(Convert.ToInt32(col), Convert.ToInt32(row));

                    if (cinfo == null)
                    {
                        SetLastError(0x1010); // EditViewDataManagerのCellInfoがnullだった
                        return false;
                    }

                    cinfo.Col = int_col;
                    cinfo.Row = row;
                    // The series is indexed by row number, as in ParseResValues2, so every row
                    // must stay below amount.
                    cinfo.Id = return_id[row];
                    cinfo.DefViewData = uint_def;

                    cinfo.DecimalPlaces = int_decimalplaces;

                    cinfo.UintMin = uint_min;
                    cinfo.UintMax = uint_max;

                    if (cinfo is ICellDisplayDigits)
                    {
                        ((ICellDisplayDigits)cinfo).NumDigits = Convert.ToInt32(numdigits);
                    }

                    SetCellTipsOverwriteInfomation(element, cinfo);
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// 共通部分の属性を解析 【"IEDUnit"由来の構文 既存修正における注意事項参照】
        /// </summary>
        /// <param name="element">1つのセルの解析対象XmlElement</param>
        /// <param name="editViewDataMan">共通部分の属性を解析した結果を保存する対象のGridEditViewDataManeger</param>
        /// <returns>解析に成功した場合はTrue、失敗した場合はFalse</returns>
        public virtual bool ParseCellCommon(XmlElement element, GridEditViewDataManager editViewDataMan)
        {
            // Reads every shared attribute into the parser's own properties. An absent attribute
            // stores an empty string, so each call replaces all values from the previous call
            // rather than merging with them.
            try
            {
                foreach (string name in cellObjectPropatyNameList)
                {

                    // NonPublic together with Instance finds the protected properties on the
                    // runtime type, including those inherited from this class. Names without such
                    // a property are skipped.
                    System.Reflection.PropertyInfo p = this.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

                    if (p != null)
                    {
                        // The attribute name is the property name in lowercase, so JoinLineIndent
                        // is read from "joinlineindent".
                        string attrValue = element.GetAttribute(name.ToLower());

                        p.SetValue(this, attrValue, null);
                    }
                }

                return true;
            }
            catch
            {
                SetLastError(0x360); // Array内の値を正常に取得できない
                return false;
            }
        }

        /// <summary>
        /// セルにチップス属性情報を上書きをする
        /// </summary>
        /// <param name="element">解析対象のXmlElement</param>
        /// <param name="cellObject">上書き対象のICellInfo</param>
        /// <returns></returns>
        public virtual bool SetCellTipsOverwriteInfomation(XmlElement element, ICellInfo cellObject)
        {
            // For each shared name that the cell exposes, the element's own attribute wins, then
            // the value stored by ParseCellCommon. If both are empty, the cell's property is left
            // as it was.
            foreach (string name in cellObjectPropatyNameList)
            {
                // Only public properties of the cell's runtime type are looked up, and the value
                // is assigned as a string.
                System.Reflection.PropertyInfo cp = cellObject.GetType().GetProperty(name);

                if (cp != null)
                {
                    string attrValue = element.GetAttribute(name.ToLower());

                    System.Reflection.PropertyInfo p = this.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

                    // セルの属性を解析できていなかったとき、プロパティが持っている値を利用する
                    if ((attrValue == "") && (p != null) && (p.GetValue(this, null) != null))
                    {
                        attrValue = (string)p.GetValue(this, null);
                    }

                    // After ParseCellCommon has stored "mm" for UnitText, an element without
                    // "unittext" sets the cell's UnitText to "mm". An element with unittext="%"
                    // sets "%" regardless of the stored value.
                    if (attrValue != "")
                    {
                        cp.SetValue(cellObject, attrValue, null);
                    }
                }
            }

            // Always returns true, and the callers shown here ignore the result.
            return true;
        }

    }
}
