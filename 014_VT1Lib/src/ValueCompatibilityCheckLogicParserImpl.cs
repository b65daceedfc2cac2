/*
 * Builds a ValueCompatibilityCheckLogicImpl from an XML element and fills it from its child
 * elements. SetDocument must run first, since Parse reads the protocol manager from the document.
 * Parse then creates the logic object in synthesisObject and a ParserUtil, and hands over to
 * base.Parse. The "checkver" and "checkparamdata" handlers cast synthesisObject back to the logic
 * class and copy attributes into its setter properties. Errors are kept in lastError with this
 * parser's offset added.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 値条件判定用ロジックのファイルを解析し、値条件判定用ロジックを作成するクラスです。
    /// </summary>
    public class ValueCompatibilityCheckLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// このパーサーのエラーコードオフセット
        /// </summary>
        protected const int LP_VALUECHECK = 779 << 16;

        /// <summary>
        /// Document set by SetDocument; Parse reads the protocol manager from it.
        /// </summary>
        protected IDocument doc;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public ValueCompatibilityCheckLogicParserImpl()
        {
            // Registers the two child element names this parser adds to the base table.
            parseElementTable.Add("checkver", new ParseElement(ParseCheckVer));
            parseElementTable.Add("checkparamdata", new ParseElement(ParseCheckParamData));
        }

        /// <summary>
        /// IDocumentインタフェースの参照を渡しています。
        /// </summary>
        /// <param name="doc">IDocumentインタフェースの参照</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;	//	パラメータで渡されたXMLファイルのルートパスを解析時に設定を行う。（親クラスと子クラス間での生成・解析・設定値の共有化に対する変更）
        }

        /// <summary>
        /// 要素を解析します。
        /// 値条件判定用ロジックを生成した後、子要素の解析処理を呼び出します。
        /// </summary>
        /// <param name="element">要素</param>
        /// <returns>[正 ]終わります。 [偽 ]子要素の解析に失敗。</returns>
        public override bool Parse(System.Xml.XmlElement element)
        {
            // Clears any error from an earlier element.
            lastError = 0;  //  エラー初期化

            string valueCompatibilityCheckLogicKeyName = element.GetAttribute("keyname");
            string protocolManagerKeyName = element.GetAttribute("protman");

            // Both keyname and protman must be non-empty before anything is created.
            if (valueCompatibilityCheckLogicKeyName.Equals("") || protocolManagerKeyName.Equals(""))
            {
                SetLastError(EC_DENIEDPARAM);
                return false;
            }

			//	プロトコルマネジャーの取得を行う。
            IProtocolManager protMan = (IProtocolManager)doc.GetProperty(protocolManagerKeyName);

			//	独自クラスのインスタンス生成
            synthesisObject = new ValueCompatibilityCheckLogicImpl(protMan);

			//	コマンド送受信処理ユーティリティの生成。
            util = new ParserUtil(doc);

            // The logic object and util exist before base.Parse runs, so the child handlers can
            // cast synthesisObject.
            return base.Parse(element);
        }

        /// <summary>
        /// 各要素を解析して生成したValueCompatibilityCheckLogicクラスを返します。
        /// </summary>
        public override Object GetParseSynsesisObject()
        {
            // Returns whatever Parse and the handlers left in synthesisObject.
            return synthesisObject;
        }

        /// <summary>
        /// バージョン判定用ロジックを解析する。
        /// <checkver commandky="CommandGetPC01" verrange="3-65535"/>
        /// </summary>
        protected virtual bool ParseCheckVer(System.Xml.XmlElement element)
        {
            try
            {
                // Both commandky and verrange are required; verrange "3-65535" becomes the bounds
                // 3 and 65535 in the logic object.
                string commandVerion = element.GetAttribute("commandky");
                string versionRange = element.GetAttribute("verrange");

                if (commandVerion.Equals("") || versionRange.Equals(""))
                {
                    SetLastError(EC_DENIEDPARAM);
                    return false;
                }

                //  バージョン確認用プロトコルマネジャ参照文字列設定
                ((ValueCompatibilityCheckLogicImpl)synthesisObject).VersionCommandKey = commandVerion;

                //  バージョン判定用文字設定
                ((ValueCompatibilityCheckLogicImpl)synthesisObject).VersionRange = versionRange;

                return true;
            }
            catch
            {
                // Any exception, such as a failed cast when synthesisObject is not the logic
                // class, is reported as EC_DENIEDPARAM.
                SetLastError(EC_DENIEDPARAM);
                return false;
            }
        }

        /// <summary>
        /// ゲートウェイID、ゲートウェイデータ判定用ロジックを解析する。
        /// <checkparamdata ids="1100-1104" checkdatarange="0-0"/>
        /// </summary>
        protected virtual bool ParseCheckParamData(System.Xml.XmlElement element)
        {
            try
            {
                // ids and maskdata are required, while checkdatarange and checkdatavalues are
                // optional.
                string idRange = element.GetAttribute("ids");
                string scaleDataString = element.GetAttribute("maskdata");

                if (idRange.Equals("") || scaleDataString.Equals(""))
                {
                    SetLastError(EC_DENIEDPARAM);
                    return false;
                }

                string dataRange = element.GetAttribute("checkdatarange");

                if (!dataRange.Equals(""))
                {
                    //  ゲートウェイデータ範囲条件の値設定
                    ((ValueCompatibilityCheckLogicImpl)synthesisObject).DataRange = dataRange;
                }

                // When checkdatavalues is given, its list takes precedence over checkdatarange
                // when the logic selects items.
                string dataValues = element.GetAttribute("checkdatavalues");

                if (!dataValues.Equals(""))
                {
                    //  ゲートウェイデータ条件の値設定
                    ((ValueCompatibilityCheckLogicImpl)synthesisObject).DataValues = dataValues;
                }

                int scaleData = 0;
                // A maskdata that isn't a number becomes 0.
                Int32.TryParse(scaleDataString, out scaleData);

                //  ゲートウェイID範囲条件の値設定
                ((ValueCompatibilityCheckLogicImpl)synthesisObject).IdRange = idRange;

                //  マスクデータの値設定
                ((ValueCompatibilityCheckLogicImpl)synthesisObject).MaskData = scaleData;

                return true;
            }
            catch
            {
                // Any exception while setting the properties is reported as EC_DENIEDPARAM.
                SetLastError(EC_DENIEDPARAM);
                return false;
            }
        }

        /// <summary>
        /// エラーコードから最後のエラーコードに変換を行います。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The result is the code plus LOADLOGIC_ERRORCODE plus 779 << 16, which is 51052544.
            return (errorCode + LOADLOGIC_ERRORCODE) + LP_VALUECHECK;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
