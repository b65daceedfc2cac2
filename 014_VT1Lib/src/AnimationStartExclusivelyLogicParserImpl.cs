/*
 * Builds an AnimationStartExclusivelyLogicImpl bound to a manager already stored in the document,
 * and hands it out through GetParseSynsesisObject. The animman attribute names the document
 * property under which AnimationControlManagerParserImpl registered that manager, so the manager's
 * element must be parsed first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// アニメーション・スタート・エクスクルーシヴリー・ロジック実装クラスのパーサクラス
    /// </summary>
    public class AnimationStartExclusivelyLogicParserImpl : Parser2Impl, IDocumentSetter {

        /// <summary>
        /// IDocumentインターフェース
        /// </summary>
        private IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AnimationStartExclusivelyLogicParserImpl() {
        }

        /// <summary>
        /// パースメソッド
        /// </summary>
        /// <param name="element">エレメント</param>
        public override bool Parse(XmlElement element) {

            // extract keyname and animman attributes
            string KeyName = element.GetAttribute("keyname");
            string animMan = element.GetAttribute("animman");
            // Both attributes are required; an empty or absent one gives error 290.
            if (KeyName.Equals("") || animMan.Equals("")) {
                this.SetLastError(290);
                return false;
            }
            AnimationControlManagerImpl animManObj = (AnimationControlManagerImpl)doc.GetProperty(animMan);
            // An animman name with no stored object gives error 393, and no logic is created.
            if (animManObj == null) {
                this.SetLastError(393);
                return false;
            }

            // set reference
            this.synthesisObject = new AnimationStartExclusivelyLogicImpl(animManObj);
            return base.Parse(element);
        }

        /// <summary>
        /// パースメソッド
        /// 生成マスタリストゲッター
        /// </summary>
        public override object GetParseSynsesisObject() {
            return this.synthesisObject;
        }

        /// <summary>
        /// ドキュメントセッター
        /// </summary>
        /// <param name="doc">ドキュメントオブジェクト</param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// ラストエラーセッター
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode) {
            // Local code 290 becomes 402653184 + 55640064 + 290 = 458293538.
            return 402653184 + 55640064 + errorCode;
        }

        /// <summary>
        /// ラストエラーセッター
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode) {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
