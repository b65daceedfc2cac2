/*
 * Builds an NvMultiAxisLogicV2Impl from an XML definition element. Parse looks up an
 * IProtocolManager in gm, creates the logic object and a VT1ParserUtil, runs the base parse, then
 * asks the logic object to check its settings. ParseNvCmd is registered for "nvcmd" elements: it
 * reads a command type and a key list and hands them to the logic object. It relies on
 * synthesisObject and util, which Parse sets before calling base.Parse. Failures are reported
 * through lastError as numeric codes.
 */
using System;
using System.Xml;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// NvMultiAxisLogicのパーサクラス。バージョン2。
    /// </summary>
    public class NvMultiAxisLogicV2ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NvMultiAxisLogicV2ParserImpl()
        : base()
        {
            // Maps the "nvcmd" element name to ParseNvCmd in the table inherited from
            // VT1ParserImpl.
            parseElementTable.Add("nvcmd", new ParseElement(ParseNvCmd));
        }

        /// <summary>
        /// 生成したロジックオブジェクトを返します。
        /// </summary>
        /// <returns>ロジックオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 定義XMLを解析し、ロジックオブジェクトを生成、初期化します。
        /// </summary>
        /// <param name="element">定義XMLのエレメントオブジェクト</param>
        /// <returns>true-成功、false-失敗 </returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string protocolName
                = element.GetAttribute("protocol");
            // An absent or empty protocol attribute falls back to the "ProtocolManager" property
            // key.
            string key = protocolName.Equals("")
                ? "ProtocolManager" : protocolName;
            IProtocolManager protocol
                = (IProtocolManager)gm.GetProperty(key);
            if (protocol == null)
            {
                // Returns before synthesisObject is assigned, so it keeps whatever value it held
                // before this call.
                SetLastError(393);
                return false;
            }

            // Created before base.Parse so that element handlers such as ParseNvCmd have a target
            // object.
            synthesisObject
                = new NvMultiAxisLogicV2Impl(protocol);

            // VTParserUtil生成
            util = new VT1ParserUtil(gm);

            // ベース側のParse呼び出し
            if (!base.Parse(element))
            {
                return false;
            }

            // ロジック設定チェック
            bool ret
                = ((IAddLogic)synthesisObject).CheckSetLogic();
            // On a failed check the logic object's own error code is copied as is, without the
            // offset that SetLastError applies.
            if (!ret)
            {
                lastError
                    = ((ILastError)synthesisObject).LastError;
            }
            return ret;
        }

        /// <summary>
        /// コマンドキートークンのパースを行います。
        /// </summary>
        /// <param name="element">キートークンを表すXmlElement</param>
        /// <returns>true-成功、false-失敗 </returns>
        protected virtual bool
        ParseNvCmd(XmlElement element)
        {
            lastError = 0;

            string cmdType
                = element.GetAttribute("type");

            // コマンドタイプ指定チェック
            if (cmdType.Equals(""))
            {
                // 指定がない場合はエラーを報告
                SetLastError(290);
                return false;
            }

            // コマンドキーの生成
            string[] cmdKeys
                = util.MakeSeparatorArryAsString(
                        element, "cmdkeys");
            // A null array means the cmdkeys attribute could not be turned into keys, so the
            // util's error code is passed through.
            if (cmdKeys == null)
            {
                lastError = util.LastError;
                return false;
            }

            // コマンドキー設定
            bool ret
                = ((NvMultiAxisLogicV2Impl)synthesisObject).
                        SetCommandKeyName(cmdType, cmdKeys.ToList<string>());
            if (!ret)
            {
                lastError
                    = ((ILastError)synthesisObject).LastError;
            }
            return ret;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Adds a fixed offset to a local code. For example, 290 becomes 290 + 402653184 +
            // 57606144 = 460259618.
            return errorCode + 402653184
                             + 57606144;
        }
    }
}
