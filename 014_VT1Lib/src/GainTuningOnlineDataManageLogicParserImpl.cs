/*
 * Builds a GainTuningOnlineDataManageLogic from an XML element. Parse checks the keyname, clears
 * the error, creates the logic object and a ParserUtil over the document, then hands the element
 * to the base parser. The overridden hooks ParseLoadLogic, ParseOnline and ParseOffline each fill
 * one part of that object: nested logics, the online data manager, or the offline data manager
 * with its group ids. The hooks use onlineExDataManLgc directly, so Parse must create it before
 * they run. Errors are kept in lastError as a local code shifted by this class's fixed offsets.
 */
using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /**
     * <summary>
     * Online編集エリア用DataManageLogicのパーサ
     * 
     * <history>Rev0.1 2009/05/12</history>
     * </summary>
     */
    public class GainTuningOnlineDataManageLogicParserImpl : OnlineDataManageLogicParserImpl
    {
    #region メンバ

        /// <summary>生成するオンライン編集エリアのデータマネージャロジック</summary>
        protected GainTuningOnlineDataManageLogic onlineExDataManLgc;

    #endregion

    #region 外部メソッド
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public GainTuningOnlineDataManageLogicParserImpl()
            : base()
        {
        }

        /// <summary>
        /// xmlファイルを解析し、パースを開始します。
        /// </summary>
        /// <param name="element">解析対象のxmlデータ</param>
        /// <returns>true：成功 / false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // キー名の取得
            if (element.GetAttribute("keyname").Equals(""))
            {
                // GetAttribute returns an empty string when the attribute is absent, so a missing
                // keyname and an empty one both fail here, before a new logic object is made.
                SetLastError(290);
                return false;
            }
            
            // エラー情報を消しておく。
            this.lastError = 0;

            // データマネージャロジックを作る。
            onlineExDataManLgc = new GainTuningOnlineDataManageLogic();

            // ユーティリティを作る。
            this.util = new ParserUtil(this.doc);

            // 親クラスのパース処理呼ぶ。
            return base.Parse(element);
        }

        /// <summary>
        /// データマネージャロジックを取得します。
        /// </summary>
        /// <returns>生成したオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the object built by the latest Parse. It is null before any Parse, and after
            // a keyname failure it is still the object from an earlier call.
            return this.onlineExDataManLgc;
        }

        /// <summary>
        /// ロジック情報の解析を行います。
        /// </summary>
        /// <param name="element">解析対象のxmlデータ</param>
        /// <returns>true：成功 / false：失敗</returns>
        protected override bool ParseLoadLogic(XmlElement element)
        {
            // An empty logicassembly or logicclass is not checked here; only keyname is.
            string assembly = element.GetAttribute("logicassembly");
            string kclass = element.GetAttribute("logicclass");
            string keyname = element.GetAttribute("keyname");

            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // Creates a nested parser by reflection. The instance must implement both
            // IDocumentSetter and IParser, or the casts below throw InvalidCastException. The
            // document is given to it before its Parse runs.
            object o = AssemblyManager.GetInstance().CreateInstance(assembly, kclass);

            ((IDocumentSetter)o).SetDocument(this.doc);

            IParser pg = (IParser)o;

            if (pg.Parse(element) == false)
            {
                // The nested parser's code is passed up unchanged, without this class's offsets.
                this.lastError = ((IParser)pg).LastError;
                return false;
            }

            object parseObject = pg.GetParseSynsesisObject();

            // Registers the nested parser's product under this element's keyname on the object
            // Parse created.
            this.onlineExDataManLgc.AddLogic(keyname, parseObject);

            return true;
        }

        /// <summary>
        /// オンラインデータマネージャの情報の解析を行います。
        /// </summary>
        /// <param name="element">解析対象のxmlデータ</param>
        /// <returns>true：成功 / false：失敗</returns>
        protected override bool ParseOnline(XmlElement element)
        {
            string id = element.GetAttribute("dataman");

            if (id.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The dataman attribute names a document property. The cast means a property of
            // another type throws InvalidCastException rather than returning false.
            GainTuningDataManagerImpl dataMan = (GainTuningDataManagerImpl)doc.GetProperty(id);

            this.onlineExDataManLgc.SetOnlineDataMan(dataMan);

            return true;
        }

        /// <summary>
        /// オフラインデータマネージャの情報の解析を行います。
        /// </summary>
        /// <param name="element">解析対象のxmlデータ</param>
        /// <returns>true：成功 / false：失敗</returns>
        protected override bool ParseOffline(XmlElement element)
        {
            try
            {
                string id = element.GetAttribute("dataman");

                // gids is split by the utility into an ArrayList of strings; null means the list
                // could not be built.
                ArrayList gidAry = util.MakeSeparatorArryAsArrayList(element, "gids");

                if (id.Equals("") || gidAry == null)
                {
                    SetLastError(290);
                    return false;
                }

                ArrayList gidIntAry = new ArrayList();

                foreach (object idStr in gidAry)
                {
                    // For example, "1" and "2" become 1 and 2. A non-numeric entry such as "3a"
                    // throws, and the catch below reports it as 2562.
                    int gidint = int.Parse((String)idStr);
                    gidIntAry.Add(gidint);
                }

                // This cast is inside the try, so a property of the wrong type is also reported as
                // 2562.
                EditDataManagerImpl dataMan = (EditDataManagerImpl)doc.GetProperty(id);

                this.onlineExDataManLgc.SetOfflineDataMan(dataMan, gidIntAry);

                return true;
            }
            catch
            {
                // Any exception in the block above lands here, whether from parsing, casting or
                // setting the data manager.
                SetLastError(2562);
                return false;
            }
        }

        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをDocumentの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // Maps a local code into this class's range by adding two fixed offsets. For example,
            // 290 becomes 290 + 402653184 + 38535168 = 441188642.
            return errorCode + 402653184 + 38535168;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    #endregion
    }
}
