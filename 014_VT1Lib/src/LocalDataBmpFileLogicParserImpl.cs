/*
 * Parses an element into a LocalDataBmpFileLogicImpl and registers it in the document under its
 * keyname. The constructor maps the resource and encodedef child tags to ParseResource and
 * ParseEncodeDef through parseElementTable. Parse validates keyname and viewman, creates the
 * object and stores it with doc.SetProperty before any child is parsed. Only then does base.Parse
 * visit the children, so ParseEncodeDef has a localFileLogic to update. ParseResource loads
 * another XML file relative to xmlRootPath and passes its root through the same parser.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// パーサが解析したエレメントから
    /// DataManagerから値を取得してBMPファイルを作成するクラスを
    /// 構築するクラスです。
    /// </summary>
    public class LocalDataBmpFileLogicParserImpl : ParserImpl, IDocumentSetter
    {
        /// <summary>
        /// 各MfcListCtrl共通を記述したxmlファイルへのパスを含んだハンドラ
        /// </summary>
        protected IDocument doc = null;
        /// <summary>
        /// 実際に物理的な振舞いを行うインスタンス自体を
        /// 保持するメンバ変数
        /// </summary>
        protected LocalDataBmpFileLogicImpl localFileLogic = null;

        /// <summary>
        /// LocalDataBmpFileLogicParserImplを初期化します。
        /// </summary>
        public LocalDataBmpFileLogicParserImpl()
            : base()
        {
            // <resource>タグの場合は、解析メソッドを登録します。
            parseElementTable.Add("resource", new ParseElement(this.ParseResource));

            // <encodedef>タグの場合は、解析メソッドを登録します。
            parseElementTable.Add("encodedef", new ParseElement(this.ParseEncodeDef));
        }

        /// <summary>
        /// パラメータとして与えられたdocumentのインスタンスを
        /// メンバー変数にセットします
        /// </summary>
        /// <param name="doc">
        /// ParserでParse()を行う際にそのコンテキスト情報となるドキュメント
        /// </param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;

            // Resourceタグがあった場合、読み込むファイルのパスを要求するので、
            // ドキュメントのXmlRootPathをセットします。
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// WinMEXEの文書記述言語(xmlファイル)を解析し、
        /// 物理的な振舞いを行うオブジェクトを構築し
        /// その参照を保持するメンバ変数にセットします
        /// </summary>
        /// <param name="element">
        /// Parserが解析する各MfcListCtrl共通のデータを扱う
        /// XMLドキュメント
        /// </param>
        /// <returns>
        /// 解析に失敗した場合はfalseを、成功した場合trueを返却します
        /// </returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // タグのkeyname属性値を取得
            string keyname = element.GetAttribute("keyname");

            // タグのviewman属性値を取得
            string viewman = element.GetAttribute("viewman");

            // Both attributes are required. If either is missing, the result is 290 + 1476395008 +
            // 1441792 = 1477837090, and nothing is built or registered.
            if (keyname.Equals("") || viewman.Equals(""))
            {
                // キー名、もしくは、ViewManager名が記述されていない場合
                SetLastError(290);

                return false;
            }

            // オブジェクトの構築
            localFileLogic = new LocalDataBmpFileLogicImpl(doc, viewman);

            // プロパティに登録
            bool bRtn = doc.SetProperty(keyname, localFileLogic);

            // When the document refuses the key, its own error code is copied through ILastError,
            // so doc must implement that interface; the children are then never parsed.
            if (!bRtn)
            {
                lastError = ((ILastError)doc).LastError;
                return bRtn;
            }

            util = new ParserUtil(doc);
            
            // 子要素の解析
            bRtn = base.Parse(element);

            // 復帰
            return bRtn;
        }

        /// <summary>
        /// 物理的な振舞いを行うオブジェクトを構築するメソッド
        /// </summary>
        /// <returns>
        /// 物理的な振舞いを行うオブジェクトへの参照
        /// </returns>
        public override object GetParseSynsesisObject()
        {
            return localFileLogic;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            // Resourceタグのfile属性値を取得
            string file = xmlRootPath + "\\" + element.GetAttribute("file");

            // xmlファイルをロード
            XmlDocument doc = new XmlDocument();
            // With XmlResolver cleared, Load resolves no external entities or DTDs referenced by
            // the resource file. For xmlRootPath root and file res.xml, the path loaded is
            // root\res.xml.
            doc.XmlResolver = null;

            try
            {
                doc.Load(file);

            }
            catch
            {
                // ファイルの読み込みに失敗した場合
                SetLastError(288);

                // Any load exception, such as a missing file or malformed XML, is reported as 288
                // + 1476395008 + 1441792 = 1477837088.
                return false;
            }

            return base.Parse(doc.DocumentElement);
        }

        protected virtual bool ParseEncodeDef(XmlElement element)
        {
            // エンコード名を取得
            string encodingCode = element.GetAttribute("code");

            // エンコード名が未記述の場合
            if (encodingCode.Equals(""))
            {
                SetLastError(290);

                return false;
            }

            // Relies on Parse having created localFileLogic first. A later encodedef overwrites
            // the name set by an earlier one.
            localFileLogic.AddEncodingCode(encodingCode);

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 1476395008 + 1441792;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
