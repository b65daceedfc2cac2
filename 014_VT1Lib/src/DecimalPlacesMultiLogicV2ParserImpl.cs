/*
 * Parses the element that configures DecimalPlacesMultiLogicV2Impl. Parse builds the logic around
 * the document's ProtocolManager property and runs the base parse, which sends each command child
 * to one of the four overrides. Every override reads the commandky attribute and registers it with
 * SetCmdKey, so that ReadDecimalPlaces will send it, then lets the base handle the element. No
 * check runs after the base parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DecimalPlacesMultiLogicV2ParserImpl : VT1ParserImpl
    {
        public DecimalPlacesMultiLogicV2ParserImpl():base()
        {
        }

        /// <summary>
        ///  パース処理メソッド
        /// </summary>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            //プロトコルマネージャの取得
            IProtocolManager protocol = (IProtocolManager)gm.GetProperty("ProtocolManager");

            //IDoLogic取得
            synthesisObject = new DecimalPlacesMultiLogicV2Impl(protocol);
            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }

        /// <summary>
        /// パースで生成した合成オブジェクトの取得
        /// </summary>
        /// <returns>合成オブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// <generalcommand>タグの解析処理
        /// </summary>
        /// <param name="element">解析対象ノード</param>
        protected override bool ParseGeneralCommand(XmlElement element)
        {
            try
            {
                // The key is registered before the base parses the element, so it stays registered
                // even if the base parse then fails.
                string commandKey = element.GetAttribute(VT1Lib.Xml.commandky);
                if (commandKey.Equals(""))
                {
                    SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                    return false;
                }
                ((DecimalPlacesMultiLogicV2Impl)synthesisObject).SetCmdKey(commandKey);
                return base.ParseGeneralCommand(element);
            }
            catch
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }
        }

        /// <summary>
        /// <singlereadcommand>タグの解析処理
        /// </summary>
        /// <param name="element">解析対象ノード</param>
        protected override bool ParseSingleReadCommand(XmlElement element)
        {
            // Same steps as ParseGeneralCommand: commandky is required, is registered before the
            // base call, and any exception becomes NOT_SET_ESSENTIAL_XMLINFORMATION.
            try
            {
                string commandKey = element.GetAttribute(VT1Lib.Xml.commandky);
                if (commandKey.Equals(""))
                {
                    SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                    return false;
                }
                ((DecimalPlacesMultiLogicV2Impl)synthesisObject).SetCmdKey(commandKey);
                return base.ParseSingleReadCommand(element);
            }
            catch
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }
        }

        /// <summary>
        /// <fulladdressreadcommand>タグの解析処理
        /// </summary>
        /// <param name="element">解析対象ノード</param>
        protected override bool ParseFullAddressReadCommand(XmlElement element)
        {
            // Same steps as ParseGeneralCommand, applied to the full address read command element.
            try
            {
                string commandKey = element.GetAttribute(VT1Lib.Xml.commandky);
                if (commandKey.Equals(""))
                {
                    SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                    return false;
                }
                ((DecimalPlacesMultiLogicV2Impl)synthesisObject).SetCmdKey(commandKey);
                return base.ParseFullAddressReadCommand(element);
            }
            catch
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }
        }

        /// <summary>
        /// <nonaddressreadcommand>タグの解析処理
        /// </summary>
        /// <param name="element">解析対象ノード</param>
        protected override bool ParseNonAddressReadCommand(XmlElement element)
        {
            // Same steps as ParseGeneralCommand, applied to the non-address read command element.
            try
            {
                string commandKey = element.GetAttribute(VT1Lib.Xml.commandky);
                if (commandKey.Equals(""))
                {
                    SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                    return false;
                }
                ((DecimalPlacesMultiLogicV2Impl)synthesisObject).SetCmdKey(commandKey);
                return base.ParseNonAddressReadCommand(element);
            }
            catch
            {
                SetLastError((int)ErrorCode.NOT_SET_ESSENTIAL_XMLINFORMATION);
                return false;
            }
        }

        /// <summary>
        /// Uses this parser's class value, which differs from the value used by the logic it
        /// builds.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)StructUnit.Unit.VT1LIB
                + (int)StructUnit.Class.DOLOGIC_DECIMALPLACES_MULTI_PARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
