/*
 * Base parser shared by the monitor logic parsers. The subclass Parse first creates
 * synthesisObject (a MonitorLogic2Impl) and util; after that, each element handler turns XML
 * attributes into command data registered with the protocol manager and records the command key on
 * the logic object. A "bank" element stores a base offset and a key prefix that
 * commandkyAddressChange applies to address map keys in later command handlers, so a bank must be
 * parsed before the commands it should affect. Protocol and version-control handlers register
 * versions with both the protocol manager and the logic object. Failures set lastError, either
 * copied from the failing component or composed with this class's prefix.
 */
using System;
using System.Collections.Generic;
using VTCommonLib;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// 監視ロジックパーサークラス
    /// </summary>
    /// <remarks>
    /// 作成するクラスについて、パース定義を共用で使うためのフレームワーククラス。
    /// 生成直後はロック状態。
    /// </remarks>
    public class MonitorLogicBaseParserImpl : VT1ParserImpl
    {
        // Bank割り当て設定用メンバー変数
        private int bank = 0x0;
        /// <summary>
        /// bankCommand stays null until a bank element is parsed, and while it is null every
        /// address key passes through unchanged. bank holds the shifted offset that is added to
        /// matching keys.
        /// </summary>
        private String bankCommand = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorLogicBaseParserImpl()
        {
            // バージョンコントロールのパース定義を登録する
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            // コマンドBankのパース定義を登録する
            parseElementTable.Add("bank", new ParseElement(ParseBank));
        }

        /// <summary>
        /// 合成オブジェクト取得メソッド
        /// </summary>
        /// <returns>合成オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the object the subclass Parse created, or null if Parse never got that far.
            return synthesisObject;
        }

        
        /// <summary>
        /// プロトコルパースメソッド
        /// </summary>
        /// <param name="element">プロトコルパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseProtocol(XmlElement element)
        {
            // The version is registered with the protocol manager first and then with the logic
            // object, before base parsing continues into the element.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // version属性を参照
                String commandVersion = element.GetAttribute("version");
                // 属性チェック
                if ("".Equals(commandVersion))
                {
                    // versionがないかカラのとき、最終エラーを設定しエラーを返す
                    SetLastError(290);
                    // GetAttribute returns "" for a missing attribute, so both missing and empty
                    // versions fail with 290.
                    return false;
                }

                // プロトコルマネージャにバージョン情報を登録する。
                protMan.AddCommandVersionTable(commandVersion);
                // 合成オブジェクトにバージョン情報を登録する
                ((MonitorLogic2Impl)synthesisObject).AddCommandVersionTable(commandVersion);

                // スーパークラスのメソッドを呼んでパースを行う
                return base.Parse(element);
            }
            catch
            {
                // バージョン属性が取得できないとき、最終エラーを設定し、エラーを返す
                SetLastError(290);
                // Exceptions, for example from a missing ProtocolManager property or a
                // synthesisObject of another type, are all reported as 290.
                return false;
            }
        }

        /// <summary>
        /// バージョンコントロールパースメソッド
        /// </summary>
        /// <param name="element">バージョンコントロールパースエレメント</param>
        /// <returns>処理結果</returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            // name must refer to a VersionControl object in gm; a missing one leads to an
            // exception and code 290.
            try
            {
                // キー属性を参照
                String name = element.GetAttribute("name");
                // 属性チェック
                if ("".Equals(name))
                {
                    // キー属性がないかカラのとき、最終エラーを設定しエラーを返す
                    SetLastError(290);
                    return false;
                }

                // バージョンコントロールを参照する
                VersionControl version = (VersionControl)gm.GetProperty(name);

                // コマンドコントローラにバージョンコントロールオブジェクトを登録する
                bool ret = version.AddProtocolVersionControl(((IProtocolVersion)synthesisObject));
                // On failure, the error is read from the logic object, which must therefore also
                // implement ILastError.
                if (ret == false)
                {
                    // 失敗したとき、エラー情報をパースクラスにコピー
                    lastError = ((ILastError)((IProtocolVersion)synthesisObject)).LastError;
                }

                // 自分に対してバージョン値をセットする
                ((IProtocolVersion)synthesisObject).ProtocolVersion = version.ProtocolVersion;

                // ProtocolVersion has already been copied onto the logic object even when
                // registration failed; the return value still reports that failure.
                return ret;
            }
            catch
            {
                // バージョンコントロールが取得できないとき、最終エラーを設定し、エラーを返す
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// コマンドパースメソッド
        /// </summary>
        /// <param name="element">コマンドパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseBaseCommand(XmlElement element)
        {
            // The shared VT1ParserUtil parses and registers the command, and only after that
            // succeeds is commandky recorded on the logic object.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // 親メソッドを呼ぶ
                bool ret = ((VT1ParserUtil)util).ParseBaseCommand(element, protMan);
                // The utility's error is kept so the caller sees the reason for the first failed
                // step.
                if (ret == false)
                {
                    // 失敗した時、エラー情報をパースクラスにコピー
                    lastError = util.LastError;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    String commandkey = element.GetAttribute("commandky");
                    // commandky is read only after the utility has accepted the element, so a
                    // failed command is never added to the monitored keys.
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandkey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                // Returns false with whichever of the two steps failed as the source of lastError.
                return ret;
            }
            catch
            {
                // パース失敗のとき
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// シングルリードコマンドパースメソッド
        /// </summary>
        /// <param name="element">シングルリードコマンドパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseSingleReadCommand(XmlElement element)
        {
            // Unlike the full-address handlers, the single read and single write handlers pass the
            // whole addrmapkey value through the bank conversion as one key, without splitting it
            // on '|'.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // parseできなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    // Code 289 covers any of the three required attributes (commandky, cmd,
                    // addrmapkey) being missing or empty.
                    return false;
                }

                // CommandDataを生成する
                CommandData2 commandData = new CommandData2(new SingleReadPacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                addressMapKeys = commandkyAddressChange(addressMapKeys);

                // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                commandData.AddAddressMapKey(addressMapKeys);

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns at once with the protocol manager's error, so a command that could not
                // be stored is never recorded on the logic object.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                // true only when both the protocol manager and the logic object accepted the key.
                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                // A bad hex cmd value, or a bank-prefixed key whose remainder is not a decimal
                // integer, throws and ends here as 290.
                return false;
            }
        }

        /// <summary>
        /// シングルライトコマンドパースメソッド
        /// </summary>
        /// <param name="element">シングルライトコマンドパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseSingleWriteCommand(XmlElement element)
        {
            // Same flow as single read, plus the optional data and default attributes, which are
            // applied to the formatter before the command data is stored.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // parseできなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // SingleWriteを生成する
                SingleWritePacketFormatterImpl myPacketFormatter = new SingleWritePacketFormatterImpl(util.ByteParseHex(command));
                
                // CommandDataを生成する
                CommandData2 commandData = new CommandData2(myPacketFormatter);

                // 自分の軸対象アドレスの文字を置き換える
                addressMapKeys = commandkyAddressChange(addressMapKeys);

                // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                commandData.AddAddressMapKey(addressMapKeys);

                // SingleWriteの動作用データをセットする
                String data = element.GetAttribute("data");
                // A present data attribute is parsed as hex into WriteData; if it is absent, the
                // formatter keeps whatever value it had.
                if (data.Equals("") == false)
                {
                    myPacketFormatter.WriteData = util.Int32ParseHex(data);
                }

                // SingleWriteのデフォルトのデータをセットする（省略可能）
                String defData = element.GetAttribute("default");
                // default is optional and is also hex; for example, "FF" gives 255.
                if (defData.Equals("") == false)
                {
                    myPacketFormatter.DefaultData = util.Int32ParseHex(defData);
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    // Returns early with the protocol manager's error, skipping SetCmdKey.
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                // true only when both registrations succeeded.
                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                // Hex parse failures in cmd, data or default all report 290.
                return false;
            }
        }

        /// <summary>
        /// 絶対アドレスリードコマンドパースメソッド
        /// </summary>
        /// <param name="element">絶対アドレスリードコマンドエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseFullAddressReadCommand(XmlElement element)
        {
            // addrmapkey may hold several '|'-separated keys; each is bank-converted and added in
            // the order given.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // parseできなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // FullAddressReadを生成する
                CommandData2 commandData = new CommandData2(new FullAddressReadPacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                string[] aMKeyArray = addressMapKeys.Split('|');
                // For example, with bank prefix "P" and value "12" (bank 0x120000 = 1179648),
                // "P5|Q3" adds "P1179653" and then "Q3" unchanged.
                for (int i = 0; i < aMKeyArray.Length; i++)
                {
                    aMKeyArray[i] = commandkyAddressChange(aMKeyArray[i]);
                    // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                    commandData.AddAddressMapKey(aMKeyArray[i]);
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns early with the protocol manager's error, skipping SetCmdKey.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                // Any exception during key conversion or formatter creation reports 290.
                return false;
            }
        }

        /// <summary>
        /// 絶対アドレスライトコマンドパースメソッド
        /// </summary>
        /// <param name="element">絶対アドレスライトコマンドパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseFullAddressWriteCommand(XmlElement element)
        {
            // Same multi-key flow as the full-address read, but it builds a write formatter.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // parseできなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // FullAddressWriteを生成する
                CommandData2 commandData = new CommandData2(new FullAddressWritePacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                string[] aMKeyArray = addressMapKeys.Split('|');
                // Each '|'-separated key goes through the bank conversion separately, so keys can
                // mix bank-prefixed and plain names.
                for (int i = 0; i < aMKeyArray.Length; i++)
                {
                    aMKeyArray[i] = commandkyAddressChange(aMKeyArray[i]);
                    // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                    commandData.AddAddressMapKey(aMKeyArray[i]);
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns early with the protocol manager's error, skipping SetCmdKey.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// マスク付き絶対アドレスリードコマンドパースメソッド
        /// </summary>
        /// <param name="element">マスク付き絶対アドレスリードコマンドエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseMaskAddressReadCommand(XmlElement element)
        {
            // Same multi-key flow, using the masked read formatter.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // parseできなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // MaskAddressReadを生成する
                CommandData2 commandData = new CommandData2(new MaskAddressReadPacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                string[] aMKeyArray = addressMapKeys.Split('|');
                // Keys are converted and added in order, so the formatter's key list follows the
                // attribute's order.
                for (int i = 0; i < aMKeyArray.Length; i++)
                {
                    aMKeyArray[i] = commandkyAddressChange(aMKeyArray[i]);
                    // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                    commandData.AddAddressMapKey(aMKeyArray[i]);
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns early with the protocol manager's error, skipping SetCmdKey.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// マスク付き絶対アドレスライトコマンドパースメソッド
        /// </summary>
        /// <param name="element">マスク付き絶対アドレスパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseMaskAddressWriteCommand(XmlElement element)
        {
            // Same multi-key flow, using the masked write formatter.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // 属性が取得できなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // MaskAddressWriteを生成する
                CommandData2 commandData = new CommandData2(new MaskAddressWritePacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                string[] aMKeyArray = addressMapKeys.Split('|');
                // Each key is bank-converted before it is added.
                for (int i = 0; i < aMKeyArray.Length; i++)
                {
                    aMKeyArray[i] = commandkyAddressChange(aMKeyArray[i]);
                    // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                    commandData.AddAddressMapKey(aMKeyArray[i]);
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns early with the protocol manager's error, skipping SetCmdKey.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                return false;
            }
        }


        /// <summary>
        /// 非アドレス型操作のリードコマンドパースメソッド
        /// </summary>
        /// <param name="element">非アドレス型操作のリードコマンドパースエレメント</param>
        /// <returns>処理結果</returns>
        /// <remarks>
        /// Lengthパースが有効
        /// </remarks>
        protected override bool ParseNonAddressReadCommand(XmlElement element)
        {
            // The non-address read also accepts an optional hex length attribute that adds
            // consecutive address items after the first key.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // parseできなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // NonAddressReadを生成する
                CommandData2 commandData = new CommandData2(new NonAddressReadPacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                string[] aMKeyArray = addressMapKeys.Split('|');
                
                // The converted first key aMKeyArray[0] later serves as the start address for the
                // length expansion.
                for (int i = 0; i < aMKeyArray.Length; i++)
                {
                    aMKeyArray[i] = commandkyAddressChange(aMKeyArray[i]);
                    // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                    commandData.AddAddressMapKey(aMKeyArray[i]);
                }

                // NonAddressReadでLength属性がある場合は、
                // 指定アドレスから指定数(Length数)によって、
                // Searchを行い取得し、AddMapKeyに追加していく

                // Length属性を参照
                string strLen = element.GetAttribute("length");
                // 属性チェック
                if (strLen.Equals("") == false)
                {
                    // Lengthが存在する場合
                    int iLength = util.Int32ParseHex(strLen);

                    // 指定アドレスでAddressItemが取得できるのでおおもとを取得する
                    AddressItem parentAdd = ((ProtocolManager2Impl)protMan).GetAddressItem(aMKeyArray[0]);
                    // FullAddressからNext分を取得する
                    int iFullAdd = parentAdd.FullAddress + 1;

                    // Next分AddMapに追加する
                    for (int i = 0; i < (iLength - 1); i++)
                    {
                        // For a hex length N, the items at the first key's full address +1 through
                        // +N−1 are looked up and their names appended. For example, a first key at
                        // 0x100 with length "4" adds the items at 0x101, 0x102 and 0x103, while a
                        // length of 1 or less adds nothing. This path casts the protocol manager
                        // to ProtocolManager2Impl.
                        parentAdd = ((ProtocolManager2Impl)protMan).GetAddressItem(iFullAdd + i);
                        // AddressMapKeyに追加する
                        commandData.AddAddressMapKey(parentAdd.Name);
                    }
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns early with the protocol manager's error, skipping SetCmdKey.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                // A lookup with no matching address item, or a bad length, ends up here as 290.
                return false;
            }
        }

        /// <summary>
        /// 非アドレス型操作のライトコマンドパースメソッド
        /// </summary>
        /// <param name="element">非アドレス型操作のライトコマンドパースエレメント</param>
        /// <returns>処理結果</returns>
        protected override bool ParseNonAddressWriteCommand(XmlElement element)
        {
            // Same multi-key flow as the other handlers, using the non-address write formatter; it
            // takes no length attribute.
            try
            {
                // プロトコルマネージャを参照
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // CommandKeyパース
                String commandKey = element.GetAttribute("commandky");

                // Cmdパース
                String command = element.GetAttribute("cmd");

                // AddressMapKeyパース
                String addressMapKeys = element.GetAttribute("addrmapkey");

                // 属性チェック
                if ("".Equals(commandKey) || "".Equals(command) || "".Equals(addressMapKeys))
                {
                    // 属性が取得できなかったとき、最終エラーを設定しエラーを返す
                    SetLastError(289);
                    return false;
                }

                // NonAddressWriteを生成する
                CommandData2 commandData = new CommandData2(new NonAddressWritePacketFormatterImpl(util.ByteParseHex(command)));

                // 自分の軸対象アドレスの文字を置き換える
                string[] aMKeyArray = addressMapKeys.Split('|');
                // Each key is bank-converted before it is added.
                for (int i = 0; i < aMKeyArray.Length; i++)
                {
                    aMKeyArray[i] = commandkyAddressChange(aMKeyArray[i]);
                    // AddressMapKeyをAddressItemKeyに変換してCommandDataにセットする
                    commandData.AddAddressMapKey(aMKeyArray[i]);
                }

                // プロトコルマネージャにCommandDataをセットする
                bool ret = protMan.AddCommandData(commandKey, commandData);
                // Returns early with the protocol manager's error, skipping SetCmdKey.
                if (ret == false)
                {
                    // 失敗した時、最終エラーコード
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                // パース成功のとき
                if (ret == true)
                {
                    // 監視ロジッククラスのコマンド登録メソッドを呼ぶ
                    ret = ((MonitorLogic2Impl)synthesisObject).SetCmdKey(commandKey);
                    if (ret == false)
                    {
                        // 失敗した時、エラー情報をパースクラスにコピー
                        lastError = ((MonitorLogic2Impl)synthesisObject).LastError;
                    }
                }

                return ret;
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// コマンドBank設定パース用メソッド
        /// </summary>
        /// <param name="element">Xml解析エレメント</param>
        /// <returns>処理結果</returns>
        /// <remarks>
        /// 指定アドレスから対象のコマンドBankのアドレスを取得し、
        /// Bank値をコマンドの追加分として加減していくメソッド
        /// </remarks>
        protected virtual bool ParseBank(XmlElement element)
        {
            // value is hex and is shifted up 16 bits by appending four zeros; "12" becomes
            // 0x120000 = 1179648. The bank element's own children are then parsed with the new
            // settings. The fields are not reset afterwards, so later commands still see this bank
            // until another bank element replaces it.
            try
            {
                // value属性を参照
                String value = element.GetAttribute("value");
                // commandky属性を参照
                String command = element.GetAttribute("commandky");

                // 属性チェック
                if ("".Equals(value) || "".Equals(command))
                {
                    // value属性かcommandky属性がないかカラのとき、最終エラーを設定しエラーを返す
                    SetLastError(290);
                    // A missing or empty value or commandky fails with 290, and any previous bank
                    // setting is left untouched.
                    return false;
                }

                // 参照アドレスの16進変換のためのパース値文字列
                String parseValue = value + "0000";
                // 参照アドレスの16進変換を行う
                bank = util.Int32ParseHex(parseValue);
                // 指定アドレスからコマンドBankとして参照するだけなので、
                // 残りデータはいらない

                // コマンドBank対象CommandKeyをセット
                bankCommand = command;

                // スーパークラスのメソッドを呼ぶ
                return base.Parse(element);
            }
            catch
            {
                // モニタリングコマンドパースに失敗したとき
                SetLastError(864);
                // Exceptions here, including a value that is not valid hex, report 864 rather than
                // 290.
                return false;
            }
        }

        // コマンドキーのアドレスを変換する
        private String commandkyAddressChange(String cmdky)
        {
            // 対象Bankコマンドから始まるかを確認する
            if (bankCommand != null && cmdky.IndexOf(bankCommand) == 0)
            {
                // 対象Bankコマンドを削除する
                String aMapKeyNum = cmdky.Remove(0, bankCommand.Length);
                // 物理アドレスを計算する
                int fullAdd = bank + int.Parse(aMapKeyNum);
                // 表記を書き換える
                cmdky = bankCommand + fullAdd;
            }
            // Keys that do not start with bankCommand, or any key when no bank is set, come back
            // unchanged. For a matching key, the rest of the key must be a decimal integer; for
            // example, bank 0x120000 with prefix "P" turns "P5" into "P1179653".
            return cmdky;
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // The prefix is 0x1BBE0000; 289 (0x121) becomes 0x1BBE0121, and 864 (0x360) becomes
            // 0x1BBE0360.
            return errorCode + 0x18000000 + 0x03BE0000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
