/*
 * Decides whether a batch of gateway Data items would hit a configured value condition, and backs
 * the follow-up dialogs and masking. Setter properties, filled from XML by a parser, store several
 * settings: a version range with the command key used to read the current version, a gateway ID
 * range, either a data range or a list of data values, and a mask value. CompatibilityCheck and
 * OverwriteData pick items by the same rule: the Gid must be inside the ID range. The CmdData must
 * then be in the value list when that list has entries, or otherwise inside the data range.
 * CheckTheIntention and ErrorMessageShow show message boxes and record lastError, which LastError
 * exposes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 値条件判定用ロジックの実装を行うクラス
    /// </summary>
    public class ValueCompatibilityCheckLogicImpl : IConfirmingMessageCode, IErrorMessageCode, ICompatibilityCheckLogic, ILastError
    {
        /// <summary>
        /// Supplies the command data whose ResData is compared with the version range in
        /// CompatibilityCheck.
        /// </summary>
        protected IProtocolManager protMan;                 // プロトコルマネジャ

        /// <summary>
        /// Both version bounds are inclusive and stay 0 until VersionRange parses a two-part value.
        /// </summary>
        protected int verRangeMin;                          // バージョン範囲最小値
        protected int verRangeMax;                          // バージョン範囲最大値

        /// <summary>
        /// Inclusive ID bounds; both stay 0 until IdRange is set, so before then only items with
        /// Gid 0 pass the ID filter.
        /// </summary>
        protected int idMin;                                // ゲートウェイID最小値
        protected int idMax;                                // ゲートウェイID最大値

        /// <summary>
        /// Inclusive data bounds; when no range is set both stay 0, so with an empty value list
        /// only CmdData equal to 0 counts as a match.
        /// </summary>
        protected int dataRangeMin;                         // データ範囲最小値
        protected int dataRangeMax;                         // データ範囲最大値
        /// <summary>
        /// Whenever it holds any entry, this list replaces the data range in the selection rule of
        /// both CompatibilityCheck and OverwriteData.
        /// </summary>
        protected ArrayList dataArrayList = new ArrayList();// データ設定値

        /// <summary>
        /// Written into the CmdData of each selected item by OverwriteData.
        /// </summary>
        protected int maskData;                             // データマスク値

        protected string verCommandKey = "";                // バージョン確認用プロトコルマネジャにある参照用文字列

        /// <summary>
        /// Message code of the OK/Cancel box shown by CheckTheIntention.
        /// </summary>
        protected int confirmingMessageCode = 0;            // 「超えようとしているね？」のメッセージコード
        /// <summary>
        /// Message code shown by ErrorMessageShow.
        /// </summary>
        protected int errorTitleCode = 0;                   // エラータイトルメッセージコード
        /// <summary>
        /// 0 means no error; it is reset at the start of CompatibilityCheck and otherwise changed
        /// only through SetLastError.
        /// </summary>
        protected int lastError = 0;                        // 最後のエラーコード


        /// <summary>
        /// プロトコルマネジャーの参照を渡しています。
        /// </summary>
        /// <param name="protMan">プロトコルマネジャー</param>
        public ValueCompatibilityCheckLogicImpl(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        /// <summary>
        /// 値条件超え確認のメッセージID
        /// </summary>
        public virtual int ConfirmingMessageCode
        {
			set
			{
				confirmingMessageCode = value;
			}
        }

        /// <summary>
        /// 値条件超え命令中止のエラーコード
        /// </summary>
        public virtual int ErrorMessageCode
        {
			set
			{
				// The incoming code is stored with the same offset that GetLastError adds to
				// last-error codes.
				errorTitleCode = GetLastError(value);
			}
        }

        /// <summary>
        /// バージョン判定用の文字列を渡しています。
        /// </summary>
        public string VersionRange
        {
            set
            {
                // Expects "min-max", so "3-65535" gives 3 and 65535. Any other part count,
                // including a negative bound such as "-5-10", leaves both bounds unchanged, and a
                // part that isn't a number sets that bound to 0 because TryParse writes 0 on
                // failure.
                string[] range = value.Split('-');
                if (range.Length == 2)
                {
                    Int32.TryParse(range[0], out verRangeMin);
                    Int32.TryParse(range[1], out verRangeMax);
                }
            }
        }

        /// <summary>
        /// バージョン確認コマンドキーを渡しています。
        /// 指定できるキーはGetProtocolCommandVersion()で取得できるキーです。
        /// </summary>
        public string VersionCommandKey
        {
            set
            {
                verCommandKey = value;
            }
        }

        /// <summary>
        /// ゲートウェイID判定用の文字列を渡しています。
        /// </summary>
        public string IdRange
        {
            set
            {
                // Same "min-max" rule as VersionRange, applied to the gateway ID bounds.
                string[] range = value.Split('-');
                if (range.Length == 2)
                {
                    Int32.TryParse(range[0], out idMin);
                    Int32.TryParse(range[1], out idMax);
                }
            }
        }

        /// <summary>
        /// ゲートウェイデータ判定用の文字列を渡しています。
        /// </summary>
        public string DataRange
        {
            set
            {
                // Same "min-max" rule as VersionRange, applied to the data bounds.
                string[] range = value.Split('-');
                if (range.Length == 2)
                {
                    Int32.TryParse(range[0], out dataRangeMin);
                    Int32.TryParse(range[1], out dataRangeMax);
                }
            }
        }

        /// <summary>
        /// ゲートウェイデータで条件判定を行う値の設定
        /// </summary>
        public string DataValues
        {
            set
            {
                // Values are separated by '|', so "0|2|5" adds 0, 2 and 5. Each assignment appends
                // without clearing earlier entries, and an entry that isn't a number is added as
                // 0.
                string[] values = value.Split('|');

                for (int count = 0; count < values.Length; count++)
                {
                    int work = 0;
                    Int32.TryParse(values[count], out work);

                    dataArrayList.Add(work);
                }
            }
        }

        /// <summary>
        /// マスクデータを渡しています。
        /// </summary>
        public int MaskData
        {
            set
            {
                maskData = value;
            }
        }

        /// <summary>
        /// 指定された範囲にデータが存在するかの確認を行います。
        /// </summary>
        /// <returns>[正 ]終わります。 [偽 ]要求した値はゲートウェイには存在しないので処理に問題ないです。</returns>
        public bool CompatibilityCheck(ref Data[] data)
        {
            // Clears any error left from an earlier dialog before this check runs.
            lastError = 0;

            //  宣言
            bool result = true;

            //  バージョン確認
            ICommandData cmdData = protMan.GetCommandData(verCommandKey);
            // When the version read through verCommandKey lies outside the inclusive range, the
            // item check is skipped and true is returned; with "3-65535", a ResData of 2 returns
            // true at once.
            if ((cmdData.ResData < verRangeMin) ||
                (verRangeMax < cmdData.ResData))
            {
                return true;
            }

            for (int count = 0; count < data.Length; count++)
            {
                // Items whose Gid is outside the ID range are ignored entirely.
                if (data[count].Gid < idMin ||
                    idMax < data[count].Gid)
                { 
                    continue;
                }

                // With a value list, only membership decides and the data range is not consulted
                // for that item.
                if (dataArrayList.Count > 0)
                {
                    if (!dataArrayList.Contains(data[count].CmdData))
                    {
                        continue;
                    }

                    // The first match ends the loop with false; with ids "1100-1104" and range
                    // "0-0", an item with Gid 1102 and CmdData 0 yields false.
                    result = false;
                    break;
                }

                if (dataRangeMin <= data[count].CmdData &&
                    data[count].CmdData <= dataRangeMax)
                {
                    result = false;
                    break;
                }
            }

            // True when no selected item matched, which includes an empty array.
            return result;
        }

        /// <summary>
        /// 値条件超えるかどうかのメッセージボックスの表示します。
        /// </summary>
        /// <returns>[正 ]OKボタンを押された</returns>
        public bool CheckTheIntention()
        {
            // Blocks until the user closes the OK/Cancel box.
            DialogResult result = ErrorMessageManager.GetErrorMessageManager().SetError(confirmingMessageCode, MessageBoxButtons.OKCancel);

            // Only Cancel records an error; any other non-OK result returns false with lastError
            // unchanged.
            if (result == DialogResult.Cancel)
            {
                SetLastError(5441);
            }

            if (result != DialogResult.OK)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ゲートウェイには存在しない為、値条件超え中止のメッセージボックスを表示します。
        /// 本メソッド呼び出し後に最後のエラーコードにエラーコードをセットしています。
        /// </summary>
        public void ErrorMessageShow()
        {
            ErrorMessageManager.GetErrorMessageManager().SetError(errorTitleCode, MessageBoxButtons.OK);

            // The error is recorded after the box has been closed.
            SetLastError(5441);

            return;
        }

        /// <summary>
        /// データを上書きする
        /// </summary>
        /// <returns>データを上書きするかどうか</returns>
        public bool OverwriteData(ref Data [] data)
        {
            // Uses the same selection as CompatibilityCheck without the version check, and changes
            // the elements of the caller's array in place.
            for (int count = 0; count < data.Length; count++)
            {
                if (data[count].Gid < idMin ||
                    idMax < data[count].Gid)
                {
                    continue;
                }

                if (dataArrayList.Count > 0)
                {
                    if (dataArrayList.Contains(data[count].CmdData))
                    {
                        data[count].CmdData = maskData;
                    }

                    // With a value list, items not in it are left as they are and the data range
                    // is skipped.
                    continue;
                }

                if (dataRangeMin <= data[count].CmdData &&
                    data[count].CmdData <= dataRangeMax)
                {
                    data[count].CmdData = maskData;
                }
            }

            // Returns true in every case, whether or not any item changed.
            return true;
        }

        /// <summary>
        /// 最後のエラーコードの取得
        /// </summary>
        /// <returns>最後のエラーコード</returns>
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// エラーコードから最後のエラーコードに変換を行います。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the code; both SetLastError and the ErrorMessageCode
            // setter go through here.
            return (errorCode + 402653184) + 39256064;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
