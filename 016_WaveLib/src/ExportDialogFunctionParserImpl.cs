/*
 * Reads a "dialogfunc" XML element into an export dialog function and registers that function with
 * the application. Parse creates the function and adds it to the application under keyname. It
 * then lets the base parser run the "dialog" and "dialogtitle" handlers on the children, and
 * finally calls CheckSetLogic so that a definition without a dialog fails. SetApplication must be
 * called first, because Parse uses app both for registration and for the ParserUtil that loads
 * views.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// 共通ファイルエクスポートダイアログ機能パーサー実装クラス
    /// </summary>
    public class ExportDialogFunctionParserImpl : Parser2Impl ,IApplicationSetter
    {
        protected IApplication app;

        public ExportDialogFunctionParserImpl() : base()
        {
            parseElementTable.Add("dialog", new ParseElement(ParseDialog));
            parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
        }

        #region IApplicationSetter メンバー

        /// <summary>
        /// アプリケーションを設定します
        /// </summary>
        /// <param name="app">設定するアプリケーション</param>
        public void SetApplication(IApplication app)
        {
            this.app = app;
            this.xmlRootPath = app.XmlRootPath;
        }

        #endregion

        #region IParser メンバー
        /// <summary>
        /// Xml要素をパースして、合成オブジェクトを取得します
        /// </summary>
        /// <param name="element">Xml要素オブジェクト</param>
        /// <returns>処理結果</returns>
        public override bool Parse(XmlElement element)
        {            
            lastError = 0;
            // Any other element name fails with 289 before anything is created or registered.
            if (element.Name != "dialogfunc")
            {
                SetLastError(289);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            synthesisObject = new ExportDialogFunctionImpl();
            // Registration happens before the children are parsed, so a later failing step does
            // not undo it.
            app.AddFunction(keyName, (synthesisObject as IFunction));
            util = new ParserUtil(app);
            bool ret = base.Parse(element);
            if (ret)
            {
                // Runs only when every child parsed; a missing dialog definition shows up here as
                // the function's 800 code.
                ret = (synthesisObject as IAddLogic).CheckSetLogic();
                if (!ret)
                {
                    lastError = (synthesisObject as IFunction).LastError;
                }
            }
            return ret;
        }

        /// <summary>
        /// Xml要素をパースして、合成オブジェを返します
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        #endregion

        #region 個別パースメソッド
        /// <summary>
        /// ダイアログ定義を登録します
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseDialog(XmlElement element)
        {
            // The view must be the very first child node; a comment or other node in front of it
            // fails the name check with 290.
            if (element.FirstChild.Name != "view")
            {
                SetLastError(290);
                return false;
            }
            string keyName = ((XmlElement)element.FirstChild).GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // The view object is built by ParserUtil from the view element; a null result passes
            // the util's error on.
            Object viewObject = util.LoadView((XmlElement)element.FirstChild);
            if (viewObject == null)
            {
                lastError = util.LastError;
                return false;
            }
            // AddLogic takes the view only if it is a WaveFavoriteImportExportDialogManagerImpl;
            // any other type is refused with 800.
            return (synthesisObject as IAddLogic).AddLogic(keyName, viewObject);
        }

        /// <summary>
        /// ダイアログのタイトル文字列定義を登録します
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseDialogTitle(XmlElement element)
        {
            string titleText = element.GetAttribute("text");
            if ( titleText.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // The title is set on the function's save dialog, which is reused for every export.
            bool ret = ((ExportDialogFunctionImpl)synthesisObject).SetDialogTitle(titleText);
            if (!ret)
            {
                lastError = (synthesisObject as IFunction).LastError;
                return false;
            }
            return ret;
        }

        #endregion

        #region エラー処理

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 14417920;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
