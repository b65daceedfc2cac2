/*
 * Parses an element into a LocalDataMx2EdcFileLogicImpl, the binary save and load logic, and
 * registers it in the document under its keyname. The constructor maps the resource and extdef
 * child tags to ParseResource and ParseExtDef. Parse checks keyname and dataman, builds the object
 * with the dataman key and registers it through doc.SetProperty. Only then does base.Parse visit
 * the children, so ParseExtDef can reach localFileLogic. SetDocument must be called first, since
 * Parse uses doc and ParseResource uses xmlRootPath.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// パーサが解析したエレメントからファイルアクセスを
    /// 行うクラスを構築するクラスです。
    /// </summary>
    public class LocalDataMx2EdcFileLogicParserImpl : ParserImpl, IDocumentSetter
    {
        /// <summary>
        /// 各MfcListCtrl共通を記述したxmlファイルへのパスを含んだハンドラ
        /// </summary>
        protected IDocument doc=null;
        /// <summary>
        /// 実際に物理的な振舞いを行うインスタンス自体を
        /// 保持するメンバ変数
        /// </summary>
        protected LocalDataMx2EdcFileLogicImpl localFileLogic=null;

        /// <summary>
        /// LocalDataMx2EdcFileLogicParserImplを初期化します。
        /// </summary>
        public LocalDataMx2EdcFileLogicParserImpl() : base()
        {
            // <resource>タグの場合は、解析メソッドを登録します。
            this.parseElementTable.Add("resource", new ParseElement(this.ParseResource));

            // <extdef>タグの場合は、解析メソッドを登録します。
            this.parseElementTable.Add("extdef", new ParseElement(this.ParseExtDef));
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

            //タグのkeyname属性値を取得
            string strName = element.GetAttribute("keyname");

            // タグのdataman属性値を取得
            string dataman = element.GetAttribute("dataman");

            // ファイルパス等を記述してないならエラー
            if (strName.Equals("") || dataman.Equals(""))
            {
                // A missing keyname or dataman gives 290 + 402653184 + 42991616 = 445645090 before
                // anything is built.
                this.SetLastError(290);
                return false;
            }

            // The dataman value is the key the built object later uses to look up its
            // IEditDataManager in doc.
            this.localFileLogic = new LocalDataMx2EdcFileLogicImpl(this.doc, dataman);

            // プロパティに登録
            bool bRet = this.doc.SetProperty( strName, this.localFileLogic );
            if (!bRet)
            {
                // The document's own code is passed up, so doc must implement ILastError. In this
                // case the object was built but is not registered, and its children are not
                // parsed.
                this.lastError = ((ILastError)this.doc).LastError;
                return bRet;
            }

            // ユーティリティの作成
            this.util = new ParserUtil(doc);
            
            // 子要素を解析する。
            bRet = base.Parse(element);

            // 成功したら終わる。
            return bRet;
        }

        /// <summary>
        /// 物理的な振舞いを行うオブジェクトを構築するメソッド
        /// </summary>
        /// <returns>
        /// 物理的な振舞いを行うオブジェクトへの参照
        /// </returns>
        public override object GetParseSynsesisObject()
        {
            return this.localFileLogic;
        }

        /// <summary>
        /// リソースファイルを読み込み、その内容を解析します。
        /// </summary>
        /// <param name="element">
        /// Parserが解析する各MfcListCtrl共通のデータを扱う
        /// XMLドキュメント
        /// </param>
        /// <returns>
        /// 解析に失敗した場合はfalseを、成功した場合trueを返却します。
        /// </returns>
        protected virtual bool ParseResource( XmlElement element )
        {
            //Resourceタグのfile属性値の値を取得
            string file = this.xmlRootPath + "\\" + element.GetAttribute("file");

            //xmlファイルをロードする
            XmlDocument doc = new XmlDocument();
            // Clearing XmlResolver stops Load from fetching external entities or DTDs named in the
            // resource file. For xmlRootPath root and file res.xml, the loaded path is
            // root\res.xml.
            doc.XmlResolver = null;
            try
            {
                doc.Load(file);
            }
            catch
            {
                // 該当のファイルが見つからなかった場合。
                // 多言語用XMLの読み込み失敗時のエラーです。 
                // リソースファイルのロードに失敗しました。 
                this.SetLastError(288);
                // Load failures of any kind map to 288 + 402653184 + 42991616 = 445645088.
                return false;
            }

            // The resource file's root element is parsed by this same parser, so its extdef tags
            // reach localFileLogic just like inline ones.
            return base.Parse(doc.DocumentElement);
        }

        /// <summary>
        /// ファイルアクセス時の拡張子を設定するメソッド
        /// </summary>
        /// <param name="element">
        /// Parserが解析する各MfcListCtrl共通のデータを扱う
        /// XMLドキュメント
        /// </param>
        /// <returns>
        /// 解析に失敗した場合はfalseを、成功した場合trueを返却します
        /// </returns>
        protected virtual bool ParseExtDef( XmlElement element )
        {
            // 拡張子タグのfilter属性の値取得
            string filter = element.GetAttribute("filter");
            if (filter.Equals(""))
            {
                // 拡張子タグのfilter属性値がない場合はエラーとする。
                this.SetLastError(290);
                // An extdef with no filter stops parsing with error 290; otherwise the filter goes
                // to the object's AddFilter.
                return false;
            }
            // 拡張子を設定する。
            this.localFileLogic.AddFilter(filter);
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 42991616;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
