/*
 * Builds a CmdReadMultiLogic2Impl from an XML element and configures it from the element's
 * children. Parse takes the axis bank manager named by axisbankman and the ProtocolManager from
 * gm, creates the object and passes the children to base.Parse. The versioncontrol and axisorder
 * children go to handlers registered in the constructor. The generalcommand, generalcommand3,
 * full-address read and protocol elements go through overrides. Every handler casts
 * synthesisObject, so Parse must have created it first. The object is not registered in gm here
 * and is handed out through GetParseSynsesisObject.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// CmdReadMultiLogic2のパーサです
    /// </summary>
    public class CmdReadMultiLogic2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdReadMultiLogic2ParserImpl()
        {
            // Both handlers are registered before any Parse call, so base.Parse can route these
            // element names to them.
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            parseElementTable.Add("axisorder", new ParseElement(ParseAxisOrder));
        }

        /// <summary>
        /// パースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // Clears the previous error so a successful run reports 0.
            lastError = 0;

            // 軸別定義の取得
            string axisBankKeyName = element.GetAttribute("axisbankman");

            if (axisBankKeyName.Equals(""))
            {
                // Worked value: 393 + 402653184 + 63307776 = 465961353.
                SetLastError(393);
                return false;
            }

            // 軸別定義クラスの取得
            AxisBankInfoManagerImpl axisInfoMan = gm.GetProperty(axisBankKeyName) as AxisBankInfoManagerImpl;
            // The as cast above gives null for a missing or mistyped axis entry, but this direct
            // cast throws on a non-null value of another type, and Parse does not catch it.
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            // 合成オブジェクトの生成
            synthesisObject = new CmdReadMultiLogic2Impl(protMan, axisInfoMan);

            // パース用のユーティリティクラスの生成
            util = new VT1ParserUtil(gm);

            // パース（子要素のパース）を行う
            return base.Parse(element);
        }

        /// <summary>
        /// axisorderノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseAxisOrder(XmlElement element)
        {
            // commandky is split on '|' into one key per axis position. "A||C" gives three
            // entries, and ReadData skips the empty middle one.
            try
            {
                // コマンド定義
                string commandKeyName = element.GetAttribute("commandky");

                // Each call replaces the table, so the last axisorder element wins.
                bool result = ((CmdReadMultiLogic2Impl)synthesisObject).SetAxisOrder(commandKeyName);

                if (!result)
                {
                    // SetAxisOrder returns false without setting an error, so the object's current
                    // LastError is what gets copied.
                    lastError = ((CmdReadMultiLogic2Impl)synthesisObject).LastError;
                }

                return result;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        ///<summary>
        /// 合成オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the object created by the latest Parse.
            return synthesisObject;
        }

        /// <summary>
        /// generalcommandノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseGeneralCommand(XmlElement element)
        {
            // Records commandky as the command key before util parses the element, so the key
            // stays set even if that parse fails.
            try
            {
                // コマンド定義などの取得
                string commandKeyName = element.GetAttribute("commandky");

                // Missing or empty commandky gives 290 + 402653184 + 63307776 = 465961250.
                if (commandKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKeyName);
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // The cast needs util to be the VT1ParserUtil created in Parse, and any exception
                // here is reported as local code 290.
                bool result = ((VT1ParserUtil)util).ParseGeneralCommand(element, protMan);

                if (!result)
                {
                    lastError = util.LastError;
                }

                return result;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// generalcommand3ノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseGeneralCommand3(XmlElement element)
        {
            // Same steps as ParseGeneralCommand, but the element goes to
            // util.ParseGeneralCommand3.
            try
            {
                // コマンド定義などの取得
                string commandKeyName = element.GetAttribute("commandky");

                if (commandKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKeyName);
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // The key set just above stays recorded even when this call fails.
                bool result = ((VT1ParserUtil)util).ParseGeneralCommand3(element, protMan);

                if (!result)
                {
                    lastError = util.LastError;
                }

                return result;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// fulladdressnodeのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseFullAddressReadCommand(XmlElement element)
        {
            // Same steps again, with the element delegated to util.ParseFullAddressReadCommand.
            try
            {
                // コマンド定義などの取得
                string commandKeyName = element.GetAttribute("commandky");

                if (commandKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKeyName);
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // On failure util's error is carried over; exceptions are reported as local code
                // 290.
                bool result = ((VT1ParserUtil)util).ParseFullAddressReadCommand(element, protMan);

                if (!result)
                {
                    lastError = util.LastError;
                }

                return result;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// protocolノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseProtocol(XmlElement element)
        {
            // A protocol element adds its version to the ProtocolManager's and the object's
            // command version tables, then parses its own children.
            try
            {
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // バージョン情報
                string version = element.GetAttribute("version");

                // version is required, and an empty value gives local code 290.
                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                protMan.AddCommandVersionTable(version);
                ((CmdReadMultiLogic)synthesisObject).AddCommandVersionTable(version);

                // The base class's Parse is called, not the override above, so the axisbankman
                // check and object creation are not repeated.
                return base.Parse(element);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// VersionControlノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            // A missing or mistyped VersionControl entry makes the calls below throw, and the
            // catch reports local code 290.
            try
            {
                string vcKeyName = element.GetAttribute("name");
                if (vcKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // バージョン管理クラスの取得
                VersionControl versionControl = (VersionControl)(gm.GetProperty(vcKeyName));

                // バージョン管理に登録
                bool result = versionControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                // The error is read from the synthesis object, and the current ProtocolVersion is
                // still copied before false is returned.
                if (!result)
                {
                    lastError = ((ILastError)(IProtocolVersion)synthesisObject).LastError;
                }

                // 現在のバージョンを設定
                ((IProtocolVersion) synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

                return result;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Example: 290 + 402653184 + 63307776 = 465961250.
            return (errorCode + 402653184 + 63307776);
        }

        /// <summary>
        /// エラーコードをセットする
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
