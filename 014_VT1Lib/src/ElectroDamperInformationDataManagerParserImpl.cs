/*
 * Builds the electro-damper information data manager from a "dataman" XML element and fills it
 * from that element's children. Parse checks the element, creates an
 * ElectroDamperInformationDataManagerImpl around the document's "DataManager" property, gives it
 * its view manager names and stores it in the document under the keyname attribute before
 * base.Parse handles the children. The three child handlers all work on that same synthesisObject:
 * versioncontrol entries attach it to a VersionControl, localdata entries add key-to-gid pairs,
 * and paramdata entries add gids to its list. Errors go to lastError, offset by this class's own
 * base value.
 */
using System;

using MExC = MEXE02CommonLib;
using StdExc = System.Exception;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// <para>説明　：電子ダンパ情報データマネージャに対応するパーサクラス</para>
    /// </summary>
    public class ElectroDamperInformationDataManagerParserImpl : VT1ParserImpl
    {
        #region メンバ

        /// <summary>
        /// 通信リクエストを管理するDataManager
        /// </summary>
        protected DataManager dataMan;

        /// <summary>
        /// コマンドヘッダ
        /// </summary>
        protected byte cmdheader;
        
        /// <summary>
        /// コマンド
        /// </summary>
        protected byte cmd;
        
        /// <summary>
        /// オプション
        /// </summary>
        protected byte opt;

        /// <summary>
        /// レスポンスヘッダ
        /// </summary>
        protected byte resheader;

        /// <summary>
        /// コマンドサイズ
        /// </summary>
        protected int cmdsize;

        /// <summary>
        /// レスポンスサイズ
        /// </summary>
        protected int ressize;

        #endregion

        #region method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ElectroDamperInformationDataManagerParserImpl()
        {
            // Each child element name is paired with the method that processes it; a child whose
            // name is not listed here gets no handler from this class.
            parseElementTable.Add("versioncontrol", new MExC.ParseElement(ParseVersionControl));
            parseElementTable.Add("localdata", new MExC.ParseElement(ParseLocalData));
            parseElementTable.Add("paramdata", new MExC.ParseElement(ParseParamData));
        }

        /// <summary>
        /// xmlの属性の提示で決められた必要な値をつめる。
        /// </summary>
        /// <param name="element"></param>
        /// <returns>
        /// 成功 :true　　失敗 :false
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            // Cleared first so that a code left by an earlier call is not reported for this one.
            lastError = 0;

            // dataman固有の必要情報を取り出す
            if (element.Name != "dataman")
            {
                SetLastError(289);
                return false;
            }

            string keyName = element.GetAttribute("keyname");
            string viewMan = element.GetAttribute("viewman");
            string relationViewMan = element.GetAttribute("relationviewman");

            // GetAttribute returns an empty string for a missing attribute, so this single test
            // covers both absent and empty values, and all three attributes are required.
            if (keyName.Equals("") || viewMan.Equals("") || relationViewMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            //  マネージャクラスの参照を得る。
            dataMan = (DataManager)gm.GetProperty("DataManager");

            // 合成クラスのインスタンスを生成
            synthesisObject = new ElectroDamperInformationDataManagerImpl(gm, dataMan);

            // 格納先のビューマネージャ名をセットする
            ((ElectroDamperInformationDataManagerImpl)synthesisObject).SetViewManagerName(viewMan);
            ((ElectroDamperInformationDataManagerImpl)synthesisObject).SetRelationViewManagerName(relationViewMan);

            // ipartに登録
            bool bRet = gm.SetProperty(keyName, synthesisObject);
            // The data manager is already stored under keyname before any child is parsed; if
            // storing fails, the document's own error code is passed on and the children are not
            // parsed.
            if (!bRet)
            {
                lastError = ((MExC.ILastError)gm).LastError;
                return bRet;
            }

            //  ParserUtilの作成
            util = new VT1ParserUtil(gm);

            // xml内にある子要素を解析する
            bRet = base.Parse(element);
            // util is created just above because the child handlers call it during this parse.
            return bRet;
        }

        /// <summary>
        /// パーサクラスで生成したインスタンスを取得する
        /// </summary>
        /// <returns>成功 :インスタンス　　失敗 :null</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// The name attribute names a VersionControl held as a document property. The data manager
        /// is added to it and then takes its ProtocolVersion. The version is copied even when
        /// AddProtocolVersionControl fails, but that failure is still returned, with the
        /// VersionControl's error code.
        /// </summary>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            // バージョンコントロールを取得する

            try
            {
                string keyName = element.GetAttribute("name");
                if (keyName.Equals(""))
                {
                    SetLastError(290);

                    return false;
                }

                MExC.VersionControl v = (MExC.VersionControl)gm.GetProperty(keyName);
                // VersionControlのリストに登録
                bool bRet_B = (v.AddProtocolVersionControl((MExC.IProtocolVersion)synthesisObject));
                if (!bRet_B)
                {
                    lastError = v.LastError;
                }
                // リクエストにプロトコルバージョンをセットする
                ((MExC.IProtocolVersion)synthesisObject).ProtocolVersion = v.ProtocolVersion;

                return bRet_B;
            }
            catch
            {
                // Any exception, such as no property under that name or one of another type, ends
                // here with code 290.
                SetLastError(290);

                return false;
            }
        }

        /// <summary>
        /// Pairs the logickey text with a gid through AddLocalData, so GetLocalDataGid can later
        /// return the gid by that key. The gid text is converted by util.Int32ParseHex, and an
        /// exception from it ends with code 290.
        /// </summary>
        protected virtual bool ParseLocalData(XmlElement element)
        {
            // Local要素取得
            string logicKey = element.GetAttribute("logickey");	//キー名称
            string gid = element.GetAttribute("gid");	//gid名
            if (logicKey == null || gid == null)
            {
                SetLastError(290);
                return false;
            }

            try
            {
                int igid = util.Int32ParseHex(gid);
                ((ElectroDamperInformationDataManagerImpl)synthesisObject).AddLocalData(logicKey, igid);
            }
            catch
            {
                SetLastError(290);

                return false;
            }

            return true;
        }

        /// <summary>
        /// パラメータ問い合わせデータ要素解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseParamData(XmlElement element)
        {
            // A non-empty id attribute gives exactly one gid; otherwise the ids attribute is
            // turned into an array by util.MakeArray.
            int[] gidArray = null;

            try
            {
                // id属性
                if (element.GetAttribute("id") == "")
                {
                    // gidsの16進数の配列を作る
                    gidArray = util.MakeArray(element, "ids");
                }
                else
                {
                    gidArray = new int[1];
                    try
                    {
                        // Convert.ToInt32 reads decimal text, so id="12" gives the array {12},
                        // while text such as "abc" throws and is reported as 864 rather than the
                        // general 290.
                        gidArray[0] = Convert.ToInt32(element.GetAttribute("id"));
                    }
                    catch
                    {
                        SetLastError(864); // id値不正
                        return false;
                    }
                }

                // gids属性
                if (util.LastError != 0)
                {
                    // MakeArray reports its failures through util.LastError, which is checked
                    // here. The check also runs after the single-id branch.
                    lastError = util.LastError;

                    return false;
                }

                // Gidを登録する
                foreach (int igid in gidArray)
                {
                    // SetGid refuses a gid already in the list. The first refused gid stops the
                    // loop, and the gids added before it stay registered.
                    bool bRet_B = ((MExC.IEditDataManager)synthesisObject).SetGid(igid);

                    if (!bRet_B)
                    {
                        lastError = dataMan.LastError;

                        return bRet_B;
                    }
                }

                return true;
            }
            catch
            {
                SetLastError(290);

                return false;
            }
        }

        #region Error

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>実際に使用されるエラーコードを返す。</returns>
        private int GetLastError(int errorCode)
        {
            // Each code is shifted into this class's range, e.g. 290 (0x122) becomes 0x1A920122.
            return errorCode + 0x18000000 + 0x02920000;
        }

        /// <summary>
        /// ラストエラーの設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion

        #endregion
    }
}
