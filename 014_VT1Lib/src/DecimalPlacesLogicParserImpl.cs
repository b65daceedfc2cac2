/*
 * Builds a DecimalPlacesLogic from a DecimalPlaces element. Parse creates the logic with the
 * document's "ProtocolManager", so SetDocument must come first. base.Parse then routes each
 * "generalcommand" child to ParseGeneralCommand. That method stores the child's command key in the
 * logic and passes the element and protocol manager to VT1ParserUtil.ParseGeneralCommand.
 * GetParseSynsesisObject returns the logic that was built.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib {
    public class DecimalPlacesLogicParserImpl : ParserImpl, IDocumentSetter {
        /// <summary>ドキュメント保持変数</summary>
        protected IDocument doc;

        /// <summary>小数点の有無のロジック</summary>
        protected DecimalPlacesLogic decimalPlacesLgc;

        /// <summary>Parseメソッドのパース処理に関する初期化を行います</summary>
        public DecimalPlacesLogicParserImpl() {
            // Dispatch entry so that base.Parse sends "generalcommand" child elements to
            // ParseGeneralCommand.
            parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
        }

        /// <summary>ドキュメントを設定する</summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 記憶しているドキュメントからxml内の各要素を実体化するためのパラメータを抽出し１つの合成データを作成する
        ///</summary>
        /// <param name="element">DecimalPlaces要素</param>
        /// <returns>処理に成功するとtrueが返る</returns>
        public override bool Parse(XmlElement element) {
            lastError = 0;

            IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            // A new logic is made on each Parse, so no command key from a previous parse carries
            // over.
            decimalPlacesLgc = new DecimalPlacesLogic(protMan);
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>合成されたデータ確保先を返します</summary>
        /// <returns>合成データ確保先を返します</returns>
        public override object GetParseSynsesisObject() {
            return this.decimalPlacesLgc;
        }

        //************* 内部メソッド

        /// <summary>GeneralCommand要素パース処理へのディスパッチ関数</summary>
        /// <param name="element">GeneralCommand要素</param>
        /// <returns>処理に成功すると true </returns>
        protected virtual bool ParseGeneralCommand(XmlElement element) {
            try {
                //キーを取得する
                string keystr;
                //属性の処理
                keystr = element.GetAttribute("commandky");
                // The attribute is read as "commandky" exactly; if it is empty, the error is 290 +
                // 402653184 + 3145728 = 405799202.
                if (keystr.Equals("")) {
                    SetLastError(290);
                    return false;
                }

                // The key is stored before the command is parsed, so the logic keeps it even when
                // vt1parserUtil fails.
                decimalPlacesLgc.SetCmdKey(keystr);

                //プロトコルマネージャの取得
                IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

                VT1ParserUtil vt1parserUtil = new VT1ParserUtil(doc);
                bool b = vt1parserUtil.ParseGeneralCommand(element, protMan);
                if (b == false) {
                    // The utility's error code is used as-is, without this class's offset.
                    this.lastError = vt1parserUtil.LastError;
                }
                return b;
            }
            catch {
                // Any exception, including a failed cast, reports the same 405799202 as a missing
                // key, so the two cases cannot be told apart.
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 3145728;
        }

        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }
    }
}
