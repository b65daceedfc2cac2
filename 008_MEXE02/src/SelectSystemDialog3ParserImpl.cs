/*
 * Builds a SelectSystemDialog3 logic object from a "selectsystemdialog" XML element and registers
 * it, under the keyname attribute, with the application function named by funcname. SetApplication
 * must run before Parse, because Parse uses app and xmlRootPath. Parse creates and registers the
 * dialog, then hands the element to the base parser. ParseLoadLogic overrides the handling of load
 * elements by adding each loaded logic to the dialog. Every failure returns false and leaves a
 * code in lastError, either a local code offset by GetLastError or one copied from the failing
 * object.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace MEXE02
{
    /// <summary>
    /// SelectSystemDialog3用のXML解析，ロジックオブジェクト生成実装クラス
    /// </summary>
    public class SelectSystemDialog3ParserImpl : Parser2Impl, IApplicationSetter
    {
        /// <summary>
        /// Set by SetApplication; Parse dereferences it, so it must not be null at that point.
        /// </summary>
        protected IApplication app;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectSystemDialog3ParserImpl()
            : base()
        {
        }

        /// <summary>
        /// アプリケーションオブジェクトを設定します．
        /// </summary>
        /// <param name="app">アプリケーションオブジェクト</param>
        public void SetApplication(IApplication app)
        {
            this.app = app;
            //xmlRootPathを設定しておかないと外部設定ファイルの読み込みでエラーになっていしまう
            xmlRootPath = app.XmlRootPath;
        }

        /// <summary>
        /// XMLを解析してSelectSystemDialog3の初期化をします
        /// </summary>
        /// <param name="element">XMLの解析を行うルート要素</param>
        /// <returns>解析に成功した場合はtrue, 失敗した場合はfalse</returns>
        public override bool Parse(XmlElement element)
        {
            // Reset so that a successful parse reports no stale error.
            lastError = 0;
            if (element.Name != "selectsystemdialog")
            {
                SetLastError(0x121);
                return false;
            }
            // funcname属性とkeyname属性を取得
            string funcName, keyName;
            funcName = element.GetAttribute("funcname");
            keyName = element.GetAttribute("keyname");
            // Both attributes are required; a missing attribute reads as an empty string and is
            // rejected.
            if (funcName.Equals("") || keyName.Equals(""))
            {
                SetLastError(0x121);
                return false;
            }

            synthesisObject = new SelectSystemDialog3(app);
            IFunction func = app.GetFunction(funcName);
            // The cast assumes the named function implements IAddLogic; if registration fails, the
            // function's own error code is reported.
            if (!((IAddLogic)func).AddLogic(keyName, synthesisObject))
            {
                lastError = ((ILastError)func).LastError;
                return false;
            }
            // ParseLoadLogic uses util, so it must exist before base.Parse runs.
            util = new ParserUtil(app);
            if (!base.Parse(element))
            {
                return false;
            }
            ///解析後にロジックの完成チェックを行います
            bool result = ((SelectSystemDialog3)synthesisObject).CheckSetLogic();
            // An incomplete dialog fails the whole parse with the dialog's own error code.
            if (!result)
            {
                lastError = ((SelectSystemDialog3)synthesisObject).LastError;
            }

            return result;
        }

        /// <summary>
        /// load要素を解析してロジックまたはアプリケーションを読み込みます．
        /// </summary>
        /// <param name="element">解析要素</param>
        /// <returns>bool 成功時にはtrue 失敗時にはfalse</returns>
        protected override bool ParseLoadLogic(XmlElement element)
        {
            //load要素から必要なキーの名前を取得します
            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }

            //ロジックの読み込み
            object logic = util.LoadLogic(element);
            // A null result means loading failed, and util's error code is passed on.
            if (logic == null)
            {
                lastError = util.LastError;
                return false;
            }

            //SelectSystemDialog3にロジックを設定します
            if (!((SelectSystemDialog3)synthesisObject).AddLogic(keyname, logic))
            {
                lastError = ((SelectSystemDialog3)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: 0x121 + 0x4000000 + 0x480000 gives 0x4480121.
        /// </summary>
        int GetLastError(int errorCode)
        {
            //Compose Systemエラーと，Parserモジュールのエラーコードを合わせることで，
            //最終的なエラーコードを作ります
            return errorCode + 0x4000000 + 0x480000;
        }

        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
