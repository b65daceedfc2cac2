/*
 * Builds tooltip text for grid cells by adding two more layers to the inherited tips lookup:
 * reflection text and supplementary text, each stored per cell, per row and per column. The Add
 * methods fill these tables and normalise line breaks as text comes in. GetCellTips then joins,
 * with CRLF, the inherited text, any text from a cell object found in the document, the labelled
 * reflection text and the supplementary text. The cell object source is looked up lazily in the
 * document under the key given to the constructor, so it only has to exist by the first tips
 * request. Fixed row and column lookups shift their index by the fixed counts before the inherited
 * lookup.
 */
using System;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// ResourceManager4のクラス。
    /// </summary>
    public class GridEditViewResourceManager4 : GridEditViewResourceManager3
    {
        /// <summary>
        /// Document used by ViewDataManWithICellInfo to find the cell object source; it is set
        /// once, in the constructor.
        /// </summary>
        private IDocument doc;
        /// <summary>
        /// Cache for the cell object source; it stays null until the document returns an
        /// IGetCellObject under vdataManName.
        /// </summary>
        private IGetCellObject viewDataManWithICellInfo;

        /// <summary>
        /// セルオブジェクト取得マネージャで使われるキー
        /// </summary>
        protected string vdataManName = "";

        /// <summary>
        /// 各行列ごとのtips(行列リフレクション)データテーブル
        /// </summary>
        protected Dictionary<string, string> rowColTipsReflectionTable = new Dictionary<string, string>();
        /// <summary>
        /// 行ごとのtips(行リフレクション)データテーブル
        /// </summary>
        protected List<string> rowTipsReflectionTable = new List<string>();
        /// <summary>
        /// 列ごとのtips(列リフレクション)データテーブル
        /// </summary>
        protected List<string> colTipsReflectionTable = new List<string>();

        /// <summary>
        /// 各行列ごとのtips(補足)データテーブル
        /// </summary>
        protected Dictionary<string, string> rowColTipsSupplementaryTable = new Dictionary<string, string>();
        /// <summary>
        /// 行ごとのtips(補足)データテーブル
        /// </summary>
        protected List<string> rowTipsSupplementaryTable = new List<string>();
        /// <summary>
        /// 列ごとのtips(補足)データテーブル
        /// </summary>
        protected List<string> colTipsSupplementaryTable = new List<string>();



        /// <summary>
        /// ResourceManager4クラスのコンストラクタ。
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="vdataManName">ビューデータマネージャ</param>
        public GridEditViewResourceManager4(IDocument doc, string vdataManName)
        {
            // Both values are only stored here. The document is not queried until the first tips
            // request, so the cell object source may be registered after this manager is created.
            this.doc = doc;
            this.vdataManName = vdataManName;
        }

        /// <summary>
        /// 指定した列および行に関連付けられているツールチップテキストを取得する
        /// </summary>
        /// <param name="col">ツールチップテキストデータを取得する列のインデックス</param>
        /// <param name="row">ツールチップテキストデータを取得する行のインデックス</param>
        /// <returns>指定したセルのツールチップテキスト</returns>
        public override string GetCellTips(int col, int row)
        {
            // The inherited text comes first, and each later part is added after CRLF only when it
            // is non-empty. With base text "A", cell info "B", no reflection and supplement "C",
            // the result is "A" CRLF "B" CRLF "C". If the base text is empty and a later part
            // exists, the result starts with CRLF.
            string result = base.GetCellTips(col, row);

            // Read through the property so that a failed document lookup is tried again on every
            // call until it succeeds.
            if (ViewDataManWithICellInfo != null)
            {
                // 同じ指定で、ICellInfoからもtipsを得てみる。
                ICellInfo cellinfo = (ICellInfo)ViewDataManWithICellInfo.GetCellObject(col, row);
                // A null result means no cell object at that position, and the tips are left as
                // they are.
                if (cellinfo != null)
                {
                    string cellinfoTips = "";
                    // The cell object wraps its own text with the same autoWrapLength that the
                    // reflection and supplement tips use.
                    cellinfoTips = cellinfo.GetCellTips(this.autoWrapLength);
                    result = (string.IsNullOrEmpty(cellinfoTips)) ? result : result + "\r\n" + cellinfoTips;
                }
            }

            // リフレクションの行列tipsを取得
            string reflection = GetCellTipsReflection(col, row);
            if (!string.IsNullOrEmpty(reflection))
            {
                // Only reflection text gets a label. A missing ReflectionLabelText entry gives an
                // empty label instead of an error.
                string labelReflection = (this.resourceTable.ContainsKey("ReflectionLabelText")) ? (string)this.resourceTable["ReflectionLabelText"] : "";
                result = result + "\r\n" + labelReflection + reflection;
            }

            // 補足の行列tipsを取得
            string supplement = GetCellTipsSupplementary(col, row);
            if (!string.IsNullOrEmpty(supplement))
            {
                // Supplementary text is added without any label.
                result = result + "\r\n" + supplement;
            }

            return result;
        }



        /// <summary>
        /// ビューデータマネージャ(ICellInfo)
        /// </summary>
        protected IGetCellObject ViewDataManWithICellInfo
        {
            get
            {
                // Only a successful lookup is cached. While the property is missing or has another
                // type, every access queries the document again.
                if (viewDataManWithICellInfo == null)
                {
                    object o = doc.GetProperty(vdataManName);
                    if (o is IGetCellObject)
                    {
                        viewDataManWithICellInfo = (IGetCellObject)o;
                    }
                }
                return viewDataManWithICellInfo;
            }
        }

        /// <summary>
        /// 行ごとのtips(行リフレクション)データを追加
        /// </summary>
        /// <param name="reflectionTxt">追加データ</param>
        /// <returns>処理に成功したかどうか</returns>
        public virtual bool AddRowTipsReflection(string reflectionTxt)
        {
            // Entries are added in call order, so each entry's list position becomes the row index
            // that GetCellTipsReflection reads.
            this.rowTipsReflectionTable.Add(RemediationNewLineCode(reflectionTxt));
            return (true);
        }

        /// <summary>
        /// 列ごとのtips(列リフレクション)データを追加
        /// </summary>
        /// <param name="reflectionTxt">追加データ</param>
        /// <returns>処理に成功したかどうか</returns>
        public virtual bool AddColTipsReflection(string reflectionTxt)
        {
            // Entries are added in call order, so each entry's list position becomes the column
            // index that GetCellTipsReflection reads.
            this.colTipsReflectionTable.Add(RemediationNewLineCode(reflectionTxt));
            return (true);
        }

        /// <summary>
        /// 各行列ごとのtips(行列リフレクション)データを追加
        /// </summary>
        /// <param name="col">列のインデックス</param>
        /// <param name="row">行のインデックス</param>
        /// <param name="reflectionTxt">追加データ</param>
        /// <returns>処理に成功したかどうか</returns>
        public virtual bool AddRowColTipsReflection(int col, int row, string reflectionTxt)
        {
            // The key joins both indices with the CELLKEY_ROW and CELLKEY_COL prefixes.
            // GetCellTipsReflection builds the same form, so a lookup only matches while both
            // places keep it.
            string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
            string txt = RemediationNewLineCode(reflectionTxt);
            // A second entry for the same cell replaces the first, where Dictionary.Add would
            // throw.
            if (this.rowColTipsReflectionTable.ContainsKey(key))
            {
                this.rowColTipsReflectionTable[key] = txt;
            }
            else
            {
                this.rowColTipsReflectionTable.Add(key, txt);
            }
            return (true);
        }

        /// <summary>
        /// 行ごとのtips(補足)データを追加
        /// </summary>
        /// <param name="supplementTxt">追加データ</param>
        /// <returns>処理に成功したかどうか</returns>
        public virtual bool AddRowTipsSupplement(string supplementTxt)
        {
            // Vertical bars become line breaks before normalisation, so "a|b" is stored as "a",
            // CRLF, "b". Reflection text gets no such conversion.
            this.rowTipsSupplementaryTable.Add(RemediationNewLineCode(supplementTxt.Replace("|", "\n")));
            return (true);
        }

        /// <summary>
        /// 列ごとのtips(補足)データを追加
        /// </summary>
        /// <param name="supplementTxt">追加データ</param>
        /// <returns>処理に成功したかどうか</returns>
        public virtual bool AddColTipsSupplement(string supplementTxt)
        {
            // Same bar-to-line-break conversion as row supplements, with list position serving as
            // the column index.
            this.colTipsSupplementaryTable.Add(RemediationNewLineCode(supplementTxt.Replace("|", "\n")));
            return (true);
        }
        /// <summary>
        /// 各行列ごとのtips(補足)データを追加
        /// </summary>
        /// <param name="col">列のインデックス</param>
        /// <param name="row">行のインデックス</param>
        /// <param name="supplementTxt">追加データ</param>
        /// <returns>処理に成功したかどうか</returns>
        public virtual bool AddRowColTipsSupplement(int col, int row, string supplementTxt)
        {
            string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
            // Bars become line breaks first, then every line break becomes CRLF, matching the row
            // and column supplement lists.
            string txt = RemediationNewLineCode(supplementTxt.Replace("|", "\n"));
            // As with reflection, a repeated cell overwrites its earlier supplement.
            if (this.rowColTipsSupplementaryTable.ContainsKey(key))
            {
                this.rowColTipsSupplementaryTable[key] = txt;
            }
            else
            {
                this.rowColTipsSupplementaryTable.Add(key, txt);
            }
            return (true);
        }


        /// <summary>
        /// 指定したセル位置のリフレクションtipsテキストを取得する
        /// </summary>
        /// <param name="col">リフレクションtipsテキストを取得するセルの列</param>
        /// <param name="row">リフレクションtipsテキストを取得するセルの行</param>
        /// <returns>指定したセルのリフレクションtipsテキスト</returns>
        protected virtual string GetCellTipsReflection(int col, int row)
        {
            // Lookup order is per-cell entry, then row list, then column list. The first hit is
            // used even when it is an empty string, so an empty per-cell entry hides row and
            // column text for that cell. With three row entries, row 2 reads index 2, while row 3
            // falls through to the column list.
            string result = "";

            // 各行列のリフレクションがあるか
            if (this.rowColTipsReflectionTable.Count != 0)
            {
                string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
                if (this.rowColTipsReflectionTable.ContainsKey(key))
                {
                    // 各行列のリフレクションがあった
                    result = this.rowColTipsReflectionTable[key];
                }
                else
                {
                    // 各行列のリフレクションがなかった
                    if (this.rowTipsReflectionTable.Count != 0 && row <= this.rowTipsReflectionTable.Count - 1)
                    {
                        // 行のリフレクションがあった
                        result = this.rowTipsReflectionTable[row];
                    }
                    else if (this.colTipsReflectionTable.Count != 0 && col <= this.colTipsReflectionTable.Count - 1)
                    {
                        // 列のリフレクションがあった
                        result = this.colTipsReflectionTable[col];
                    }
                }
            }
            else
            {
                // 各行列のリフレクションがなかった
                if (this.rowTipsReflectionTable.Count != 0 && row <= this.rowTipsReflectionTable.Count - 1)
                {
                    // 行のリフレクションがあった
                    result = this.rowTipsReflectionTable[row];
                }
                else if (this.colTipsReflectionTable.Count != 0 && col <= this.colTipsReflectionTable.Count - 1)
                {
                    // 列のリフレクションがあった
                    result = this.colTipsReflectionTable[col];
                }
            }


            // if there was no linebreak code in result string,
            // it break into linebreak at most chars
            if (this.textAutoWrapper == null)
            {
                // Without a wrapper, the text is returned as stored, carrying only the CRLF breaks
                // set when it was added.
                return result;
            }

            // Wrapping happens after the entry is chosen and uses the same autoWrapLength as the
            // cell object tips.
            return this.textAutoWrapper.BreakText(result, this.autoWrapLength);

        }

        /// <summary>
        /// 指定したセル位置の補足tipsテキストを取得する
        /// </summary>
        /// <param name="col">補足tipsテキストを取得するセルの列</param>
        /// <param name="row">補足tipsテキストを取得するセルの行</param>
        /// <returns>指定したセルの補足tipsテキスト</returns>
        protected virtual string GetCellTipsSupplementary(int col, int row)
        {
            // Same precedence, empty-string behaviour and wrapping as GetCellTipsReflection,
            // applied to the supplementary tables.
            string result = "";

            // 各行列の補足があるか
            if (this.rowColTipsSupplementaryTable.Count != 0)
            {
                string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
                if (this.rowColTipsSupplementaryTable.ContainsKey(key))
                {
                    // 各行列の補足があった
                    result = this.rowColTipsSupplementaryTable[key];
                }
                else
                {
                    // 各行列の補足がなかった
                    if (this.rowTipsSupplementaryTable.Count != 0 && row <= this.rowTipsSupplementaryTable.Count - 1)
                    {
                        // 行の補足があった
                        result = this.rowTipsSupplementaryTable[row];
                    }
                    else if (this.colTipsSupplementaryTable.Count != 0 && col <= this.colTipsSupplementaryTable.Count - 1)
                    {
                        // 列の補足があった
                        result = this.colTipsSupplementaryTable[col];
                    }
                }
            }
            else
            {
                // 各行列の補足がなかった
                if (this.rowTipsSupplementaryTable.Count != 0 && row <= this.rowTipsSupplementaryTable.Count - 1)
                {
                    // 行の補足があった
                    result = this.rowTipsSupplementaryTable[row];
                }
                else if (this.colTipsSupplementaryTable.Count != 0 && col <= this.colTipsSupplementaryTable.Count - 1)
                {
                    // 列の補足があった
                    result = this.colTipsSupplementaryTable[col];
                }
            }


            // if there was no linebreak code in result string,
            // it break into linebreak at most chars
            if (this.textAutoWrapper == null)
            {
                return result;
            }

            return this.textAutoWrapper.BreakText(result, this.autoWrapLength);

        }

        /// <summary>
        /// 改行コードを補正する
        /// </summary>
        /// <param name="inputText"></param>
        /// <returns></returns>
        protected string RemediationNewLineCode(string inputText)
        {
            // 改行および文字列"\n"を\r\nへ置換する。
            return inputText.Replace("\n", "\r\n").Replace("\\n", "\r\n");
        }


        /// <summary>
        /// 固定行の各セルに割り当てられているテキストの情報を取得する
        /// </summary>
        /// <param name="row">テキストの情報を取得する行のインデックス</param>
        /// <param name="col">テキストの情報を取得する列のインデックス</param>
        /// <returns>指定された固定行および行の座標にあるセルに割り当てられているテキストの情報</returns>
        public override string GetFixedRow(int row, int col)
        {
            // Colどうしは、Rowの引数が同じで問題なし
            return base.GetFixedRow(row, col - this.FixedCols);
        }

        /// <summary>
        /// 固定列の各セルに割り当てられているテキストの情報を取得する
        /// </summary>
        /// <param name="row">テキストの情報を取得する行のインデックス</param>
        /// <param name="col">テキストの情報を取得する列のインデックス</param>
        /// <returns>指定された固定列および行の座標にあるセルに割り当てられているテキストの情報</returns>
        public override string GetFixedCol(int row, int col)
        {
            // Rowどうしは、Colの引数が同じで問題なし
            return base.GetFixedCol(row - this.FixedRows, col);
        }

        /// <summary>
        /// Adds a fixed offset to a raw code: 290 becomes 290 + 134217728 + 65536 × 82 = 139591970.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (134217728 + 65536 * 82);
        }

        private void SetLastError(int errorCode)
        {
            // Stores the offset code in the inherited lastError field.
            this.lastError = GetLastError(errorCode);
        }
    }
}
