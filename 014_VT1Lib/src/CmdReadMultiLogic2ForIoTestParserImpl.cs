/*
 * Builds a CmdReadMultiLogic2ForIoTestImpl from an XML element and configures it through child
 * elements. Parse takes the axis bank manager named by axisbankman and the ProtocolManager from
 * gm, creates the object and hands the children to base.Parse. The datacopy, versioncontrol and
 * axisorder children go to handlers registered in the constructor; full-address read commands and
 * protocol elements go through overrides. Every handler casts synthesisObject, so all of them rely
 * on Parse having run first. The object is not registered in gm here, and callers obtain it
 * through GetParseSynsesisObject.
 */
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// IOテスト用のCmdReadMultiLogic2のパーサです
    /// </summary>
    public class CmdReadMultiLogic2ForIoTestParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CmdReadMultiLogic2ForIoTestParserImpl()
        {
            // Three element names get handlers of this class before any Parse call.
            parseElementTable.Add("datacopy", new MEXE02CommonLib.ParseElement(ParseDataCopy));
            parseElementTable.Add("versioncontrol", new MEXE02CommonLib.ParseElement(ParseVersionControl));
            parseElementTable.Add("axisorder", new MEXE02CommonLib.ParseElement(ParseAxisOrder));
        }

        /// <summary>
        /// パースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // Clears the previous error so a successful parse reports 0.
            lastError = 0;

            // 軸別定義の取得
            string axisBankKeyName = element.GetAttribute("axisbankman");

            if (axisBankKeyName.Equals(""))
            {
                // Worked value: 393 + 402653184 + 64159744 = 466813321.
                SetLastError(393);
                return false;
            }

            // 軸別定義クラスの取得
            AxisBankInfoManagerImpl axisInfoMan = gm.GetProperty(axisBankKeyName) as AxisBankInfoManagerImpl;
            // Unlike the as lookup above, which yields null for a missing or mistyped entry, this
            // direct cast throws on a non-null value of another type, and Parse does not catch it.
            MEXE02CommonLib.IProtocolManager protMan = (MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager");

            // 合成オブジェクトの生成
            synthesisObject = new CmdReadMultiLogic2ForIoTestImpl(protMan, axisInfoMan);

            // パース用のユーティリティクラスの生成
            util = new VT1ParserUtil(gm);

            // パース（子要素のパース）を行う
            return base.Parse(element);
        }

        /// <summary>
        /// 合成オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the object created by the latest Parse.
            return synthesisObject;
        }

        /// <summary>
        /// axisorderノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseAxisOrder(XmlElement element)
        {
            // commandky is split on '|' into one command per axis position. "A|B|" gives three
            // entries, the last one empty, which ReadData skips.
            try
            {
                // コマンド定義
                string commandKeyName = element.GetAttribute("commandky");

                // SetAxisOrder replaces the whole table, so with several axisorder elements the
                // last one wins.
                bool result = ((CmdReadMultiLogic2ForIoTestImpl)synthesisObject).SetAxisOrder(commandKeyName);

                if (!result)
                {
                    lastError = ((CmdReadMultiLogic2ForIoTestImpl)synthesisObject).LastError;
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
            // Records commandky as the command key, then lets util parse the element against the
            // ProtocolManager.
            try
            {
                // コマンド定義などの取得
                string commandKeyName = element.GetAttribute("commandky");

                // An empty or absent commandky is rejected with 290 + 402653184 + 64159744 =
                // 466813218.
                if (commandKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKeyName);
                MEXE02CommonLib.IProtocolManager protMan = (MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager");

                // The cast requires util to be the VT1ParserUtil created in Parse. SetCmdKey has
                // already run, so the key stays recorded even when this call fails.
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
            // A protocol element adds its version to both the ProtocolManager's and the object's
            // command version tables before its own children are parsed.
            try
            {
                // バージョン情報
                string version = element.GetAttribute("version");

                // The version attribute is required, and an empty value gives local code 290.
                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager")).AddCommandVersionTable(version);
                ((CmdReadMultiLogic)synthesisObject).AddCommandVersionTable(version);

                // This calls the base class's Parse, not the override above, so the axisbankman
                // check and object creation are not repeated for the protocol element.
                return base.Parse(element);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// datacopyノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseDataCopy(XmlElement element)
        {
            try
            {
                // コマンド定義
                string fromCommand1 = element.GetAttribute("fromcommand1");
                // fromcommand2 may be empty. Only the first source and the destination are
                // checked, as SetCopyCommand also does.
                string fromCommand2 = element.GetAttribute("fromcommand2");
                string toCommand = element.GetAttribute("tocommand");

                if ((fromCommand1.Equals("")) || (toCommand.Equals("")))
                {
                    SetLastError(290);
                    return false;
                }

                // SetCopyCommand rejects a duplicate tocommand, and its own code, 466747682, is
                // carried over below.
                bool result = ((CmdReadMultiLogic2ForIoTestImpl)synthesisObject).SetCopyCommand(toCommand, fromCommand1, fromCommand2);

                if (!result)
                {
                    lastError = ((MEXE02CommonLib.ILastError)synthesisObject).LastError;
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
        /// VersionControlノードのパースを行う
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            // Any exception from a missing or mistyped VersionControl entry, or from the casts, is
            // reported as local code 290.
            try
            {
                string vcKeyName = element.GetAttribute("name");
                if (vcKeyName.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // バージョン管理クラスの取得
                MEXE02CommonLib.VersionControl versionControl = (MEXE02CommonLib.VersionControl)(gm.GetProperty(vcKeyName));

                // バージョン管理に登録
                bool result = versionControl.AddProtocolVersionControl((MEXE02CommonLib.IProtocolVersion)synthesisObject);
                // On failure the error is read from the synthesis object. The current
                // ProtocolVersion is still copied before false is returned.
                if (!result)
                {
                    lastError = ((MEXE02CommonLib.ILastError)(MEXE02CommonLib.IProtocolVersion)synthesisObject).LastError;
                }

                // 現在のバージョンを設定
                ((MEXE02CommonLib.IProtocolVersion) synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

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
            // Worked value: 290 + 402653184 + 64159744 = 466813218.
            return (errorCode + 402653184 + 64159744);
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
