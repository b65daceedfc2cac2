/*
 * Builds an OnlineModeManager2 from an XML element, links it to the ClientWindowManager named by
 * clientwinmanname, and stores it in gm under keyname before any child is parsed. Each
 * modelistitem child creates a ModeListItem, registers it with the manager and keeps it in the
 * modeListItem field. Later messageswaptable and swapmessage elements write into whichever item
 * was created last, so those elements depend on a modelistitem having been handled before them.
 * When the children parse successfully, the manager's CheckSetLogic decides the final result.
 * Errors are either local codes shifted by this class's offset or codes copied from gm or the
 * manager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// オンラインモードマネージャの処理XMLの内容を解析後、OnlineModeManager2Impl クラスインスタンスを生成する
    /// </summary>
    public class OnlineModeManager2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// Holds the ModeListItem created most recently by ParseModeListItem. ParseMessageSwapTable
        /// and ParseSwapMessage add their entries to this instance.
        /// </summary>
        protected ModeListItem modeListItem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OnlineModeManager2ParserImpl()
        {
            // このクラスで対応している子XML要素を追加する
            parseElementTable.Add("modelistitem", new ParseElement(ParseModeListItem));
            // swapmessage has no entry in this table. Its handler is the ParseSwapMessage override
            // below, so its dispatch comes from the base class.
            parseElementTable.Add("messageswaptable", new ParseElement(ParseMessageSwapTable));
        }

        /// <summary>
        /// The manager is linked to the client window manager and stored in gm before the children
        /// are parsed. It therefore stays reachable under keyname even when a later child or
        /// CheckSetLogic fails.
        /// </summary>
        public override bool Parse(XmlElement element)
        {
            // ローカル変数初期化
            this.lastError = 0;

            string keyName = element.GetAttribute("keyname");
            string clientWinManName = element.GetAttribute("clientwinmanname");
            // Both keyname and clientwinmanname are required. A missing attribute reads as an
            // empty string and fails with 290.
            if (keyName.Equals("") || clientWinManName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            ClientWindowManager clientWinMan = (ClientWindowManager)this.gm.GetProperty(clientWinManName);
            // A name that resolves to no property fails with 290 before any manager is created.
            if (clientWinMan == null)
            {
                SetLastError(290);
                return false;
            }

            // オンラインモードマネージャを生成する
            this.synthesisObject = new OnlineModeManager2(this.gm, clientWinMan);
            // The client window manager receives the new manager before it is stored in gm.
            clientWinMan.SetOnlineModeManager((IOnlineModeManager)this.synthesisObject);

            // Parametersに保存しておく
            bool ret = this.gm.SetProperty(keyName, this.synthesisObject);
            if (!ret)
            {
                // When gm rejects the property, its own LastError is copied, and neither the util
                // nor the children are processed.
                this.lastError = ((ILastError)this.gm).LastError;
                return ret;
            }

            // VT1解析処理用ユーティリティクラスを生成する。
            this.util = new VT1ParserUtil(this.gm);

            // 子要素を解析する
            ret = base.Parse(element);

            // ロジック構成の妥当性を判定する。
            if (ret)
            {
                // CheckSetLogic runs only when every child parsed. On failure its code replaces
                // lastError.
                ret = ((IAddLogic)this.synthesisObject).CheckSetLogic();

                if (!ret)
                {
                    // 要素解析処理にて設定された拡張エラーコードをローカル変数に設定
                    this.lastError = ((ILastError)(IAddLogic)this.synthesisObject).LastError;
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
        /// <modelistitem>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseModeListItem(XmlElement element)
        {
            try
            {
                // 引数により指定される値を取得する
                string itemName = element.GetAttribute("name");

                string onCmdKey = element.GetAttribute("enablecmdkey");

                string offCmdKey = element.GetAttribute("disablecmdkey");

                string checkCmdKey = element.GetAttribute("modecheckcmdkey");

                string modeOnNoStr = element.GetAttribute("enablemodeno");

                string modeOffNoStr = element.GetAttribute("disablemodeno");

                string extensionName = element.GetAttribute("extensionlgcname");

                string priority = element.GetAttribute("priority");

                // Only name and priority are required. The three command keys and extensionlgcname
                // may be empty and are passed on to ModeListItem as empty strings.
                if (itemName.Equals("") || priority.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // An empty enablemodeno keeps the value 0. For example, "3" gives 3, while "abc"
                // makes Convert.ToInt32 throw a FormatException that the catch turns into 290.
                int ModeOnNo = 0;
                if (!modeOnNoStr.Equals(""))
                {
                    ModeOnNo = Convert.ToInt32(modeOnNoStr);
                }

                // The same rule applies to disablemodeno: an empty string gives 0 and a
                // non-numeric string ends as 290.
                int ModeOffNo = 0;
                if (!modeOffNoStr.Equals(""))
                {
                    ModeOffNo = Convert.ToInt32(modeOffNoStr);
                }

                // priority is known to be non-empty at this point, but a non-numeric value still
                // throws and ends as 290.
                int prio = Convert.ToInt32(priority);

                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                // The field is replaced before registration, so it refers to the new item even
                // when AddModeListItem rejects it.
                this.modeListItem = new ModeListItem(pm, itemName
                    , onCmdKey, offCmdKey, checkCmdKey
                    , ModeOnNo, ModeOffNo, extensionName, prio);

                // ModeListItemに登録する。
                bool ret = ((IOnlineModeManager)this.synthesisObject).AddModeListItem(itemName, this.modeListItem);
                if (!ret)
                {
                    // A rejected item takes the manager's error code, and its children are not
                    // parsed.
                    this.lastError = ((ILastError)(IOnlineModeManager)this.synthesisObject).LastError;
                    return ret;
                }

                // 子要素を解析する。
                return base.Parse(element);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <messageswaptable>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseMessageSwapTable(XmlElement element)
        {
            // 属性名"commandky"を取得
            string cmdKey = element.GetAttribute("commandky");
            // This handler has no try. An exception from the current modeListItem or from parsing
            // the children propagates to the caller instead of becoming 290.
            if (cmdKey.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // メッセ―ジテーブル追加処理
            this.modeListItem.AddSwapMessageTable(cmdKey);

            // 子要素を解析する。
            return base.Parse(element);
        }

        /// <summary>
        /// <swapmessage>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseSwapMessage(XmlElement element)
        {
            // Each of orgcode and newcode is converted with its own converter when one is set, and
            // with commonConvertLogic otherwise. These converter fields are inherited.
            try
            {
                // 属性名"orgcode"を取得
                // 属性名"newcode"を取得
                string orgCode = element.GetAttribute("orgcode");

                string newCode = element.GetAttribute("newcode");

                if (orgCode.Equals("") || newCode.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 属性"orgcode"に対するコード変換処理
                IConvertLogic converter = this.orgCodeConvertLogic;
                if (converter == null)
                {
                    converter = commonConvertLogic;
                }

                int orgCodeValue = ConvertCodeData(converter, orgCode);
                // ConvertCodeData reports failure as -1. The method then returns false without
                // changing lastError.
                if (orgCodeValue == -1)
                {
                    return false;
                }

                // 属性"newcode"に対するコード変換処理
                converter = this.newCodeConvertLogic;
                if (converter == null)
                {
                    converter = commonConvertLogic;
                }

                // newcode gets the same -1 check, made after orgcode has already been converted.
                int newCodeValue = ConvertCodeData(converter, newCode);
                if (newCodeValue == -1)
                {
                    return false;
                }

                // 変換メッセージコードテーブル登録
                bool ret = this.modeListItem.AddSwapMessageCode(orgCodeValue, newCodeValue);
                if (!ret)
                {
                    this.lastError = ((ILastError)this.synthesisObject).LastError;
                }
                return ret;
            }
            catch
            {
                // Exceptions here are mapped to 864, whereas the other handlers use 290. For
                // example, 864 (0x360) becomes 0x1A750360.
                SetLastError(864);
                return false;
            }
        }
        /// <summary>
        /// エラーコードを拡張エラーコードに変換する
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        /// <returns>拡張エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 (0x122) becomes 0x18000000 + 0x02750000 + 0x122 = 0x1A750122.
            return errorCode + 0x18000000 + 0x02750000;
        }

        /// <summary>
        /// 拡張エラーコードを設定
        /// </summary>
        /// <param name="errorCode">VT1Labライブラリのエラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
