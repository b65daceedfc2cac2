/*
 * Parses a verifyfunc element into a VerifyFunction2Impl and registers it in the document under
 * keyname. It then handles the rangeinfo, range and downloadpermitgroup children through
 * base.Parse and requires CheckSetLogic to pass at the end. SetDocument must be called before
 * Parse, because Parse uses doc to create and register the function and to build the ParserUtil
 * that the child handlers use. range elements add edit-manager lists per range number.
 * downloadpermitgroup expands a pid range and a sid range into the permit table that the verify
 * function consults when systems differ.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ベリファイ機能（確認型）2の処理XMLの内容を解析後、ベリファイ機能（確認型）2クラスインスタンスを生成する
    /// </summary>
    public class VerifyFunction2ParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>ドキュメントインスタンス</summary>
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VerifyFunction2ParserImpl()
        {
            // このクラスで対応している子XML要素を追加する
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
            parseElementTable.Add("downloadpermitgroup", new ParseElement(ParseDownloadPermitGroup));
        }

        /// <summary>
        /// ドキュメントインスタンスを設定(外部呼び出し用)
        /// </summary>
        /// <param name="doc">ドキュメントインスタンス</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Besides storing the document, this copies its XmlRootPath into the inherited
            // xmlRootPath.
            this.xmlRootPath = this.doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element)
        {
            //　ローカル変数初期化
            this.lastError = 0;

            // ルート要素チェック
            if (element.Name != "verifyfunc")
            {
                // Any other root name fails with 289, which becomes 0x1A780121.
                this.SetLastError(289);
                return false;
            }

            // keyname の属性があるか確認
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }

            // ベリファイ機能（確認型）2クラスを生成する。
            this.synthesisObject = new VerifyFunction2Impl(this.doc);

            // 既に同じ名称で登録されていないか確認をして登録する
            bool ret = this.doc.AddFunction(keyName, (IFunction)this.synthesisObject);
            // Registration happens before the children are parsed, so the function stays
            // registered in doc even if a later step fails. A rejected key takes doc's own
            // LastError.
            if (!ret)
            {
                //　どこのXML解析時に発生したエラーかを上位モジュール側で特定するために UtilGUIに問い合わせた拡張エラーコードを取得しておく。
                this.lastError = ((ILastError)this.doc).LastError;
                return false;
            }

            // 共通制御クラスを初期化する
            this.util = new ParserUtil(this.doc);

            // 親のParseを実行する
            ret = base.Parse(element);

            // ロジック構成の妥当性を判定する。
            if (ret)
            {
                // VerifyFunction2Impl requires its version check logic, so a missing
                // "VersionCheckLogic" entry fails here with that object's code 800.
                ret = ((IAddLogic)(IFunction)this.synthesisObject).CheckSetLogic();

                if (!ret)
                {
                    // 要素解析処理にて設定された拡張エラーコードをローカル変数に設定
                    this.lastError = ((ILastError)(IFunction)this.synthesisObject).LastError;
                }
            }

            return ret;
        }

        /// <summary>
        /// 合成処理で使用するオブジェクトを返す。
        /// </summary>
        /// <returns>合成処理で使用する自動オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// <rangeinfo> 解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // This handler reads no attributes and only hands its children on to base.Parse.
            return base.Parse(element);
        }

        /// <summary>
        /// <range>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            // 属性名"no"取得
            string no = element.GetAttribute("no");
            // The range number no is required, and an empty or missing value fails with 290.
            if (no.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }

            // 属性名"editmans" の指定文字列をセパレータで分割し編集マネージャー登録情報取得
            string[] editMans = this.util.MakeSeparatorArryAsString(element, "editmans");
            // A non-zero util LastError after the split means the editmans list could not be read,
            // and that code is copied.
            if (this.util.LastError != 0)
            {
                lastError = this.util.LastError;
                return false;
            }

            // 編集マネージャ登録情報を解析する
            bool ret = ((DataCommunicationFunctionImpl)this.synthesisObject).AddEditManTable(no, editMans);
            // When the edit-manager entry is rejected, the synthesis object's own LastError is
            // copied.
            if (!ret)
            {
                lastError = ((DataCommunicationFunctionImpl)this.synthesisObject).LastError;
            }
            return ret;
        }

        /// <summary>
        /// <downloadpermitgroup>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseDownloadPermitGroup(XmlElement element)
        {
            // ダウンロード権限を持つ pid sid の一覧
            ArrayList downloadCpuInfoList = new ArrayList();

            // datatbl の属性があるか確認する
            if (element.GetAttribute("datatbl").Equals(""))
            {
                // datatbl must be present. After the split, lines[0] holds the pid range and
                // lines[1] holds the sid range.
                this.SetLastError(290);
                return false;
            }

            // The split runs before the try. Indexing a result with fewer than two entries throws
            // inside the try and ends as 2562.
            string[] lines = this.util.MakeSeparatorArryAsString(element, "datatbl");
            try
            {
                // 解析した pid sid を Tableに登録する

                // 英語の - を探し、開始 終了の情報が有るか確認する
                // [ 数値][-][ 数値] という並びでない場合はエラーを返す
                if ((lines[0].IndexOf("-") > 0) && (lines[1].IndexOf("-") > 0))
                {
                    // IndexOf > 0 requires a dash after at least one character, so a missing dash
                    // and a leading dash are both rejected. Only the first two parts of each Split
                    // are used.
                    String[] pidStr = lines[0].Split('-');
                    String[] sidStr = lines[1].Split('-');

                    // 文字列から16進数変換を行う
                    uint startPid = this.util.UInt32ParseHex(pidStr[0]);
                    // A start value greater than its end value makes the loops run zero times, and
                    // the empty list is still passed on.
                    uint endPid = this.util.UInt32ParseHex(pidStr[1]);

                    uint startSid = this.util.UInt32ParseHex(sidStr[0]);
                    uint endSid = this.util.UInt32ParseHex(sidStr[1]);

                    // 取得した pid sid 情報を保持する
                    for (uint pid = startPid; pid <= endPid; pid++)
                    {
                        for (uint sid = startSid; sid <= endSid; sid++)
                        {
                            // Each pid and sid pair gets its own Hashtable. For example, parsed
                            // pids 0x10..0x11 and sids 0..1 yield four entries.
                            Hashtable targetCpuInfoList = new Hashtable();
                            targetCpuInfoList.Add("pid", pid);
                            targetCpuInfoList.Add("sid", sid);

                            downloadCpuInfoList.Add(targetCpuInfoList);
                            // The loops break at the end value before ++ runs, so an end of
                            // uint.MaxValue cannot wrap to 0 and loop forever.
                            if (sid == endSid) break;
                        }
                        // After both loops the complete list is handed to the verify function
                        // through VerifyFunctionImpl.SetDownloadPermitTbl.
                        if (pid == endPid) break;
                    }

                    // 登録した pid sid 情報を ベリファイ機能（確認型）2クラス側に引き継ぐ
                    ((VerifyFunctionImpl)this.synthesisObject).SetDownloadPermitTbl(downloadCpuInfoList);
                }
                else
                {
                    // 属性情報の記載がおかしい場合はエラー扱いとする
                    this.SetLastError(2562);
                    // A datatbl entry without a valid dash fails with 2562 (0xA02), which becomes
                    // 0x1A780A02.
                    return false;
                }

                // 正常終了
                return true;
            }
            catch
            {
                //無効な文字列が取れた場合の処理
                SetLastError(2562);
                // Hex values that fail to parse and a missing second entry both end here with the
                // same code 2562.
                return false;
            }
        }

        /// <summary>
        /// 拡張エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        /// <returns>拡張エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 (0x122) becomes 0x18000000 + 0x02780000 + 0x122 = 0x1A780122.
            return errorCode + 0x18000000 + 0x02780000;
        }

        /// <summary>
        /// 拡張エラーコードを設定
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
