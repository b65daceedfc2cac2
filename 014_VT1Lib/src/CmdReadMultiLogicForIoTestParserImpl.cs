/*
 * Parses an XML element into a CmdReadMultiLogicForIoTestImpl built around the ProtocolManager
 * taken from gm, and returns it through GetParseSynsesisObject. Parse has to run first. It creates
 * the synthesis object and the VT1ParserUtil, then passes the element to base.Parse, and the
 * element handlers below cast and use both objects. The five command handlers all follow one
 * pattern: they require a non-empty commandky attribute, store it on the synthesis object, call
 * the matching VT1ParserUtil method and copy its LastError if that call fails. Local failures and
 * caught exceptions set lastError to 290 shifted by this class's own offset.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// コマンド送受信(マルチロジック形式による、従来のCommModuleNetのアドレス付き、なしに対応したXML解析処理の定義クラス)XMLの内容を解析後、IOテスト用コマンド送受信処理クラスインスタンスを生成する。
    /// </summary>
    public class CmdReadMultiLogicForIoTestParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdReadMultiLogicForIoTestParserImpl()
        {
            // このクラスで対応している子XML要素を追加する
            parseElementTable.Add("datacopy", new ParseElement(ParseDataCopy));
            // Each name in the table is bound to a handler delegate on this instance.
            // ParseDataCopy and ParseVersionControl are virtual, so a subclass override is what
            // the delegate calls.
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        /// <summary>
        /// Resets lastError and then creates a new synthesis object and util before any child is
        /// handled. The handlers cast synthesisObject to CmdReadMultiLogicForIoTestImpl and util to
        /// VT1ParserUtil, so they depend on this order.
        /// </summary>
        public override bool Parse(XmlElement element)
        {
            // ローカル変数初期化
            this.lastError = 0;

            // IOテスト用コマンド送受信処理クラスを生成する。
            IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
            // Each call to Parse replaces the synthesis object, so an object from an earlier Parse
            // is no longer returned by GetParseSynsesisObject.
            this.synthesisObject = new CmdReadMultiLogicForIoTestImpl(pm);

            // VT1解析処理用ユーティリティクラスを生成する。
            this.util = new VT1ParserUtil(this.gm);

            // The result of base.Parse is returned unchanged. No CheckSetLogic step follows here.
            return base.Parse(element);
        }

        /// <summary>
        /// 合成処理で使用するオブジェクトを返す。
        /// </summary>
        /// <returns>合成処理で使用する自動オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the object created by the most recent Parse call.
            return this.synthesisObject;
        }

        /// <summary>
        /// <generalcommand>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseGeneralCommand(XmlElement element)
        {
            // Every exception inside the try is mapped to code 290 by the catch. This includes a
            // failed cast of synthesisObject or util and a null reference from either one.
            try
            {
                // 引数からコマンドキー取得
                string cmdKey = element.GetAttribute("commandky");
                // XmlElement.GetAttribute returns an empty string for an attribute that is not
                // present, so this test rejects a missing commandky as well as an empty one.
                if (cmdKey.Equals(""))
                {
                    // SetLastError(290) stores 290 + 0x18000000 + 0x021F0000 = 0x1A1F0122.
                    this.SetLastError(290);
                    return false;
                }

                // コマンドキー設定
                ((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).SetCmdKey(cmdKey);

                // 通信プロトコル制御クラス取得
                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                // The command key is already stored on the synthesis object at this point, so it
                // stays set even when the util rejects the element.
                if (!((VT1ParserUtil)this.util).ParseGeneralCommand(element, pm))
                {
                    // The util's error code is copied as is, without passing through this class's
                    // GetLastError offset.
                    this.lastError = this.util.LastError;
                    return false;
                }

                return true;
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <generalcommand3>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseGeneralCommand3(XmlElement element)
        {
            // Same steps as ParseGeneralCommand. The only difference is that
            // VT1ParserUtil.ParseGeneralCommand3 is called.
            try
            {
                // 引数からコマンドキー取得
                string cmdKey = element.GetAttribute("commandky");
                if (cmdKey.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // コマンドキー設定
                ((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).SetCmdKey(cmdKey);

                // 通信プロトコル制御クラス取得
                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                if (!((VT1ParserUtil)this.util).ParseGeneralCommand3(element, pm))
                {
                    this.lastError = this.util.LastError;
                    return false;
                }

                return true;
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <fulladdressreadcommand>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseFullAddressReadCommand(XmlElement element)
        {
            // Same steps as ParseGeneralCommand. The only difference is that
            // VT1ParserUtil.ParseFullAddressReadCommand is called.
            try
            {
                // 引数からコマンドキー取得
                string cmdKey = element.GetAttribute("commandky");
                if (cmdKey.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // コマンドキー設定
                ((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).SetCmdKey(cmdKey);

                // 通信プロトコル制御クラス取得
                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                if (!((VT1ParserUtil)this.util).ParseFullAddressReadCommand(element, pm))
                {
                    this.lastError = this.util.LastError;
                    return false;
                }
                return true;
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <nonaddressreadcommand>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseNonAddressReadCommand(XmlElement element)
        {
            // Same steps as ParseGeneralCommand. The only difference is that
            // VT1ParserUtil.ParseNonAddressReadCommand is called.
            try
            {
                // 引数からコマンドキー取得
                string cmdKey = element.GetAttribute("commandky");
                if (cmdKey.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // コマンドキー設定
                ((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).SetCmdKey(cmdKey);

                // 通信プロトコル制御クラス取得
                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                if (!((VT1ParserUtil)this.util).ParseNonAddressReadCommand(element, pm))
                {
                    this.lastError = this.util.LastError;
                    return false;
                }
                return true;
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }


        /// <summary>
        /// <singlereadcommand>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseSingleReadCommand(XmlElement element)
        {
            // Same steps as ParseGeneralCommand. The only difference is that
            // VT1ParserUtil.ParseSingleReadCommand is called.
            try
            {
                // 引数からコマンドキー取得
                string cmdKey = element.GetAttribute("commandky");
                if (cmdKey.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // コマンドキー設定
                ((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).SetCmdKey(cmdKey);

                // 通信プロトコル制御クラス取得
                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                if (!((VT1ParserUtil)this.util).ParseSingleReadCommand(element, pm))
                {
                    this.lastError = this.util.LastError;
                    return false;
                }
                return true;
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <protocol>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected override bool ParseProtocol(XmlElement element)
        {
            try
            {
                // 通信プロトコル制御クラス取得
                IProtocolManager pm = (IProtocolManager)this.gm.GetProperty("ProtocolManager");

                // バージョンのセットを行う
                string ver = element.GetAttribute("version");
                // A missing or empty version attribute fails before either version table is
                // changed.
                if (ver.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // The version goes into the shared ProtocolManager first and then into the
                // synthesis object. If the second call throws, the ProtocolManager keeps the entry
                // while the method returns false with code 290.
                pm.AddCommandVersionTable(ver);

                ((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).AddCommandVersionTable(ver);

                // Children of the protocol element are handled only after the version is
                // registered in both places.
                return base.Parse(element);
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <datacopy>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseDataCopy(XmlElement element)
        {
            try
            {
                // 引数からコピー対象コマンドキー1取得
                string fromCommand1 = element.GetAttribute("fromcommand1");

                // 引数からコピー対象コマンドキー2取得
                string fromCommand2 = element.GetAttribute("fromcommand2");

                // 引数からコピー先コマンドキー取得
                string toCommand = element.GetAttribute("tocommand");

                // Only fromcommand1 and tocommand are required. fromcommand2 may be empty and is
                // still passed to SetCopyCommand as an empty string.
                if (fromCommand1.Equals("") || toCommand.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // When the copy setting is rejected, the code is taken from the synthesis object's
                // own LastError rather than from this class's offset.
                if (!((CmdReadMultiLogicForIoTestImpl)this.synthesisObject).SetCopyCommand(fromCommand1, fromCommand2, toCommand))
                {
                    this.lastError = ((ILastError)this.synthesisObject).LastError;
                    return false;
                }

                return true;
            }
            catch
            {
                this.SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// <versioncontrol>解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果(true:成功 false:失敗)</returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            // A name that resolves to null makes the call on vc throw inside the try, and that
            // ends as code 290. The same happens when the name resolves to an object that is not a
            // VersionControl.
            try
            {
                // 引数からバージョンコントローラオブジェクト名を取得する
                string obj = element.GetAttribute("name");
                // The name attribute selects which gm property is used as the version controller.
                if (obj.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }

                // VersionControlオブジェクトを取得する
                VersionControl vc = (VersionControl)this.gm.GetProperty(obj);

                // バージョンの組を登録する
                bool ret = vc.AddProtocolVersionControl((IProtocolVersion)this.synthesisObject);
                // When registration fails, the code is taken from the synthesis object. Execution
                // still reaches the next line, so the controller's ProtocolVersion is assigned
                // whether or not registration succeeded.
                if (!ret)
                {
                    this.lastError = ((ILastError)(IProtocolVersion)this.synthesisObject).LastError;
                }
                ((IProtocolVersion)this.synthesisObject).ProtocolVersion = vc.ProtocolVersion;

                return ret;
            }
            catch
            {
                this.SetLastError(290);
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
            // Adds two fixed offsets to the local code. For example, 290 (0x122) becomes
            // 0x1A1F0122. The other classes here use the same 0x18000000 base with a different
            // second offset.
            return errorCode + 0x18000000 + 0x021F0000;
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
