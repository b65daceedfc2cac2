/*
 * Parses an element into a LocalDataCsvFileLogicImpl and registers it in the document under its
 * keyname. Three child tags are handled: resource loads and parses another XML file, extdef passes
 * a filter string to the object's AddFilter, and encodedef sets the encoding name that SaveFile
 * later resolves. Parse requires keyname and viewman, registers the object before parsing the
 * children, and returns it through GetParseSynsesisObject. SetDocument must run first so that doc
 * and xmlRootPath are available.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// パーサが解析したエレメントから
    /// DataManagerから値を取得してCSVファイルを作成するクラスを
    /// 構築するクラスです。
    /// </summary>
    public class LocalDataCsvFileLogicParserImpl : ParserImpl, IDocumentSetter
    {
        /// <summary>
        /// 各MfcListCtrl共通を記述したxmlファイルへのパスを含んだハンドラ
        /// </summary>
        protected IDocument doc=null;
        /// <summary>
        /// 実際に物理的な振舞いを行うインスタンス自体を
        /// 保持するメンバ変数
        /// </summary>
        protected LocalDataCsvFileLogicImpl localFileLogic=null;

        /// <summary>
        /// LocalDataCsvFileLogicParserImplを初期化します。
        /// </summary>
        public LocalDataCsvFileLogicParserImpl()
            : base()
        {
            // <resource>タグの解析メソッドを登録しておく
            parseElementTable.Add("resource", new ParseElement(this.ParseResource));

            // 拡張子の解析メソッドをそれぞれ登録しておく
            parseElementTable.Add("extdef", new ParseElement(this.ParseExtDef));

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
            // ドキュメントのXmlRootPathをセットしておく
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

            // タグのviewman属性値を取得
            string viewman = element.GetAttribute("viewman");

            //ファイルパス等を記述してないならエラー
            if (strName.Equals("") || viewman.Equals(""))
            {
                // A missing keyname or viewman gives 290 + 402653184 + 43909120 = 446562594;
                // nothing is created or registered.
                SetLastError(290);
                return false;
            }

            localFileLogic = new LocalDataCsvFileLogicImpl(doc, viewman);

            //プロパティに登録
            bool bRet = doc.SetProperty(strName,
                    localFileLogic);
            
            // Registration happens before the children are parsed, so the extdef and encodedef
            // handlers find localFileLogic already set. If SetProperty fails, the document's own
            // error is copied, which requires doc to implement ILastError.
            if (!bRet)
            {
                lastError = ((ILastError)doc).LastError;
                return bRet;
            }
            // A new ParserUtil bound to the current doc is created on every Parse.
            util = new ParserUtil(doc);
            //子要素を解析する。
            bRet = base.Parse(element);
            //成功したら終わる。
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
            return localFileLogic;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            //Resourceタグのfile属性値の値を取得
            string file = xmlRootPath + "\\" + element.GetAttribute("file");
            //xmlファイルをロードする
            XmlDocument doc = new XmlDocument();
            // Because XmlResolver is null, external entities and DTDs in the resource file are not
            // resolved. The path is plain concatenation, so xmlRootPath root with file res.xml
            // loads root\res.xml.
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
                SetLastError(288);
                // Any load exception is reported as 288 + 402653184 + 43909120 = 446562592.
                return false;
            }

            return base.Parse(doc.DocumentElement);
        }

        protected virtual bool ParseExtDef(XmlElement element)
        {
            // 拡張子タグのfilter属性値取得
            string filter = element.GetAttribute("filter");
            // 拡張子タグのfilter属性値が未記述の場合
            if (filter.Equals(""))
            {
                // 拡張子タグのfilter属性値がない場合はエラーとする。
                SetLastError(290);
                // An extdef without a filter attribute stops parsing with error 290 in its offset
                // form.
                return false;
            }
            //ファイル拡張子を設定する。
            localFileLogic.AddFilter(filter);
            return true;
        }

        protected virtual bool ParseEncodeDef(XmlElement element)
        {
            // エンコード情報タグのcode属性値取得
            String encodingCode = element.GetAttribute("code");
            if (encodingCode.Equals(""))
            {
                // ファイルのエンコード情報タグのcode属性値がない場合はエラーとする。
                SetLastError(290);
                return false;
            }
            //エンコード情報を設定する。
            localFileLogic.AddEncodingCode(encodingCode);
            // Each encodedef replaces the previous name, so the last one parsed is the one
            // SaveFile uses.
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 43909120;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
