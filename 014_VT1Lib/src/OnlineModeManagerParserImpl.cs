/*
 * Builds an OnlineModeManager from one XML element and binds it to a ClientWindowManager that an
 * earlier step stored in gm. The manager is registered in gm before the child elements are parsed,
 * so handlers called from base.Parse can use synthesisObject. Each modelistitem child creates an
 * item and parses its own children. A messageswaptable child then adds a table to that current
 * item, and its swap messages add code pairs to it. After the children, CheckSetLogic validates
 * the whole configuration.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {

    /// <summary>
    /// OnlineModeManagerパーサー実装クラス
    /// </summary>
    public class OnlineModeManagerParserImpl : VT1ParserImpl {
        /// <summary>
        /// The most recently created mode list item. ParseMessageSwapTable and ParseSwapMessage
        /// write into it, so they rely on a modelistitem having been parsed before them.
        /// </summary>
        protected ModeListItem modeListItem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OnlineModeManagerParserImpl()
            : base() {
            // Keys are lower-case element names, mapped to the handlers below.
            parseElementTable.Add("modelistitem", new ParseElement(ParseModeListItem));
            parseElementTable.Add("messageswaptable", new ParseElement(ParseMessageSwapTable));
        }

        /// <summary>
        /// パーサー処理
        /// </summary>
        /// <param name="element">XmlElement属性</param>
        /// <returns>正常終了の場合はtrue、異常終了の場合はfalseを返す</returns>
        public override bool Parse(XmlElement element) {
            // Clears any error left from a previous parse, so a successful run reports 0.
            lastError = 0;
            string keyName;
            string customWinKeyName;

            // add to GeneralManager
            keyName = element.GetAttribute("keyname");
            customWinKeyName = element.GetAttribute("clientwinmanname");
            // XmlElement.GetAttribute returns an empty string for a missing attribute, so this
            // check rejects both missing and empty values.
            if (keyName.Equals("") || customWinKeyName.Equals("")) {
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }
            // make OnlineModeManager object
            ClientWindowManager clientWinMan 
                = (ClientWindowManager)gm.GetProperty(customWinKeyName);
            // Fails before any manager is created when no object is stored under clientwinmanname.
            if (clientWinMan == null) {
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }
            synthesisObject 
                = new OnlineModeManager(gm, clientWinMan);

            // set OnlineModeManager object to ClientWindowManager
            clientWinMan.SetOnlineModeManager((IOnlineModeManager)synthesisObject);

            // add property GeneralManager
            bool ret = gm.SetProperty(keyName, synthesisObject);
            // The error comes from gm, not from this parser's codes, so it is copied without the
            // library offsets.
            if (!ret) {
                lastError = gm.LastError;
                return ret;
            }
            // make VT1ParserUtil object
            util = new VT1ParserUtil(gm);

            // Children are parsed first so that CheckSetLogic sees every added item. A failure
            // reported by CheckSetLogic takes its error code from the manager.
            ret = base.Parse(element);
            if (ret) {
                ret = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!ret) {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }
            return ret;
        }

        /// <summary>
        /// パース成果物取得
        /// </summary>
        /// <returns>OnlineModeManager実装オブジェクト</returns>
        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }


        protected virtual bool ParseModeListItem(XmlElement element) {
            try {
                string name = element.GetAttribute("name");
                string enableCmdKey = element.GetAttribute("enablecmdkey");
                string disableCmdKey = element.GetAttribute("disablecmdkey");
                string modeCheckCmdKey = element.GetAttribute("modecheckcmdkey");
                string enableModeNo = element.GetAttribute("enablemodeno");
                string disableModeNo = element.GetAttribute("disablemodeno");
                string extensionLgcName = element.GetAttribute("extensionlgcname");
                string priority = element.GetAttribute("priority");
                if (name.Equals("") || priority.Equals("")) {
                    SetLastError(ERR_PARSE_SETPARAM);
                    return false;
                }
                int modestep = 0;
                int modemax = 0;
                // An empty enablemodeno or disablemodeno becomes 0. For example, enablemodeno="3"
                // with no disablemodeno gives modestep 3 and modemax 0.
                if (!enableModeNo.Equals("")) {
                    modestep = Convert.ToInt32(enableModeNo);
                }
                if (!disableModeNo.Equals("")) {
                    modemax = Convert.ToInt32(disableModeNo);
                }
                // priority is required. Non-numeric or out-of-range text makes Convert.ToInt32
                // throw, and the catch below handles it.
                int pri = Convert.ToInt32(priority);
                IProtocolManager pm 
                    = (IProtocolManager)gm.GetProperty("ProtocolManager");

                modeListItem = new ModeListItem(pm, 
                                         name,
                                         enableCmdKey, 
                                         disableCmdKey,
                                         modeCheckCmdKey,
                                         modestep,
                                         modemax,
                                         extensionLgcName,
                                         pri
                );
                // The item is stored under its name. Its children are parsed only when the add
                // succeeds, so nested tables never attach to a rejected item.
                bool ret =((IOnlineModeManager)synthesisObject).AddModeListItem(name, modeListItem);
                if (!ret) {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
                else {
                    ret = base.Parse(element);
                }
                return ret;
            }
            // str2intの例外をまとめて処理
            catch {
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }

        }

        protected virtual bool ParseMessageSwapTable(XmlElement element) {
            // The attribute name commandky is read exactly as written. Element attributes must
            // match it.
            string commandKey = element.GetAttribute("commandky");
            if (commandKey.Equals("")) {
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }
            // The table is added to the current item before the children are parsed, so swap codes
            // in those children go into this table.
            modeListItem.AddSwapMessageTable(commandKey);
            return base.Parse(element);
        }


        protected override bool ParseSwapMessage(XmlElement element) {
            try {
                string orgCodeStr = element.GetAttribute("orgcode");
                string newCodeStr = element.GetAttribute("newcode");
                if (orgCodeStr.Equals("") || newCodeStr.Equals("")) {
                    SetLastError(ERR_PARSE_SETPARAM);
                    return false;
                }
                // A converter set for the original code takes precedence. commonConvertLogic is
                // used only when no such converter is set.
                IConvertLogic convertLogic 
                    = orgCodeConvertLogic != null ? orgCodeConvertLogic : commonConvertLogic;

                int orgCode = ConvertCodeData(
                    convertLogic,
                    orgCodeStr
                );
                // ConvertCodeData signals failure with -1. It returns here without setting any
                // error code.
                if (orgCode == -1) {
                    return false;
                }
                convertLogic 
                    = newCodeConvertLogic != null ? newCodeConvertLogic : commonConvertLogic;

                int newCode = ConvertCodeData(
                    convertLogic,
                    newCodeStr
                );
                if (newCode == -1) {
                    return false;
                }
                
                // On failure the error code is read from the manager object, not from the item.
                bool ret = modeListItem.AddSwapMessageCode(orgCode, newCode);
                if (!ret) {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
                return ret;
            }
            catch {
                // Any exception in conversion or insertion ends up here. The code passes through
                // SetLastError, so it gets the same offsets as the other parse errors.
                SetLastError(864);
                return false;
            }

        }



        // パース時エラーコード参照
        private int GetLastError(int errorCode) {
            // The local code is shifted by both offsets, so the result is errorCode +
            // LIBRARY_DLL_ERROR_CODE_OFFSET + VT1LIB_ERROR_CODE_OFFSET.
            return errorCode + LIBRARY_DLL_ERROR_CODE_OFFSET + VT1LIB_ERROR_CODE_OFFSET;
        }
        /// <summary>
        /// Every parser-originated error in this class goes through here. Errors copied from gm or
        /// the manager are stored unchanged.
        /// </summary>
        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }
    }
}
