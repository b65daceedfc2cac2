/*
 * Switches the mechanism type shown by the spec view when a tool-strip radio button is chosen, and
 * parses the XML element that registers that function with the document.
 * MechaSpecFunctionParserImpl reads a mechasetfunc element, builds one MechaSpecFunctionImpl and
 * registers it with doc.AddFunction under the element's keyname. Nested loadlogic elements then
 * create objects by assembly and class name and pass them to that same instance through AddLogic.
 * At run time, DoFunction looks up the MechaSpecViewManager document property. It changes the
 * displayed unit to the type named by the button's text, then refreshes resources and all views.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// メカ仕様管理(MechaSpecManager)のファンクションを実装するクラス
    /// </summary>
    public class MechaSpecFunctionImpl : IFunctionPrm2
    {
        protected IDocument doc;
        /// <summary>
        /// Looked up from the document on the first radio-button call and reused on later calls;
        /// while no lookup has succeeded it stays null, so the lookup is tried again on each call.
        /// </summary>
        protected MechaSpecViewManager mechaViewMan;
        protected ErrorMessageManager errMan;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public MechaSpecFunctionImpl(IDocument doc)
        {
            // Resets LastError to 0 before the error-message manager and document are stored.
            ClearError();
            errMan = ErrorMessageManager.GetErrorMessageManager();
            this.doc = doc;
        }

        public bool BreakOperation {get; set;}

        /// <summary>
        /// This overload takes no control, does no work and always reports failure; only the
        /// ToolStripItem overload acts.
        /// </summary>
        public bool DoFunction()
        {
            return false;
        }

        /// <summary>
        /// ファンクションを実行します。
        /// </summary>
        /// <param name="control">ファンクションを実行したコントロール</param>
        /// <returns></returns>
        public bool DoFunction(ToolStripItem control)
        {
            // ラジオボタンかの判定
            if (!(control is ToolStripRadioBotton)) return false;

            // メカ仕様管理ビューを取得
            mechaViewMan = this.mechaViewMan ?? doc.GetProperty("MechaSpecViewManager") as MechaSpecViewManager;
            // Without the view manager nothing can be changed, so error 256 is raised and the call
            // stops here.
            if (mechaViewMan == null) {
                errMan.SetError(GetLastError(256), MessageBoxButtons.OK);
                return false;
            }

            // ユニット変更
            var bRet = true;
            // The radio button's caption selects the mechanism type; a caption that
            // ConvertMechaType cannot map yields null, which makes bRet false without calling
            // SetDisplayUnit.
            MEC_TYPE? MechaChgType = mechaViewMan.ConvertMechaType(control.Text);
            bRet = MechaChgType.HasValue ? mechaViewMan.SetDisplayUnit(MechaChgType.Value, true) : false;

            // A failed unit change is reported with code 5488 (5488 + 0x18000000 + 0x1CD0000 =
            // 0x19CD1570) but does not return early; resources and views are still refreshed below
            // and the result stays false.
            if (!bRet) { errMan.SetError(GetLastError(5488), MessageBoxButtons.OK); }           
            
            // リソース
            bool bResourceRet = mechaViewMan.SetDisplayResource(false);
            // Both refresh calls run before either result is checked, so the views are updated
            // even when SetDisplayResource fails.
            bool bUpdateRet = mechaViewMan.UpdateAllView();
            if (!bResourceRet || !bUpdateRet) {
                errMan.SetError(GetLastError(256), MessageBoxButtons.OK);
                bRet = false;
            }
            
            return bRet;
        }

        /// <summary>
        /// ファンクションの動作ロジックを追加します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">オブジェクト</param>
        /// <returns>成功時には true</returns>
        public bool AddLogic(string key, object o)
        {
            return true;
        }

        /// <summary>
        /// 動作ロジックが正しく設定されているかチェックします。
        /// </summary>
        /// <returns>動作ロジックが正しく設定されていれば true</returns>
        public bool CheckSetLogic()
        {
            return true;
        }

        /// <summary>
        /// 最後にセットされたエラーコード
        /// </summary>
        public int LastError { get; protected set; }

        private void ClearError()
        {
            LastError = 0;
        }

        /// <summary>
        /// Only computes a code and does not store it; for example 256 gives 0x100 + 0x18000000 +
        /// 0x1CD0000 = 0x19CD0100. SetLastError is the variant that stores the result in LastError.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x1CD0000;
        }

        private void SetLastError(int errorCode)
        {
            LastError = GetLastError(errorCode);
        }

        public virtual void MemoryRelease()
        {
            MemoryRelease memRel = new MemoryRelease();
            memRel.MemRelease(this);
        }
    }

    /// <summary>
    /// Parser for the mechasetfunc element; SetDocument must be called before Parse, since Parse
    /// builds the function and ParserUtil from doc.
    /// </summary>
    public class MechaSpecFunctionParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected MechaSpecFunctionImpl uniSetFunc;

        public MechaSpecFunctionParserImpl()
        {
            parseElementTable.Add(@"loadlogic", new ParseElement(ParseLoadLogic));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(System.Xml.XmlElement element)
        {
            lastError = 0;

            // An element with another name is rejected without setting an error code.
            if (element.Name != @"mechasetfunc") return false;
            

            // ファンクションキーを取得
            string key = element.GetAttribute(@"keyname");
            // The keyname is the function's registration key, so an empty one fails with 290 +
            // 0x18000000 + 0x1CE0000 = 0x19CE0122.
            if (key.Equals("")) {
                SetLastError(290);
                return false;
            }

            // MEXE02用ドキュメント登録用メカ仕様管理用ファンクションを作成
            uniSetFunc = new MechaSpecFunctionImpl(doc);

            // ファンクション登録
            if(!doc.AddFunction(key, uniSetFunc)){    
                // If registration fails (for example because of a key clash reported by the
                // document), the document's own error code is passed on.
                lastError = doc.LastError;
                return false;
            }
            
            util = new ParserUtil(doc);

            // uniSetFunc is created and registered before base.Parse so that the loadlogic handler
            // reached through it has an instance to add logic to.
            return base.Parse(element);
        }

        protected virtual bool ParseLoadLogic(System.Xml.XmlElement element) {
            // アセンブリとクラス名を取得
            string asm = element.GetAttribute(@"logicassembly");
            string cls = element.GetAttribute(@"logicclass");
            string key = element.GetAttribute(@"keyname");
            // All three attributes are required; a missing one fails with code 289 before any
            // assembly is loaded.
            if (asm.Equals("") || cls.Equals("") || key.Equals("")) {
                SetLastError(289);
                return false;
            }

            // クラスを作成
            AssemblyManager manager = AssemblyManager.GetInstance();
            object logic = manager.CreateInstance(asm, cls);

            // 設定
            bool bRet = uniSetFunc.AddLogic(key, logic);
            // Copies the function's error code only when AddLogic reports failure.
            if (!bRet) { lastError = uniSetFunc.LastError; }

            return bRet;
        }

        private int GetLastError(int errorCode)
        {
            // Uses the 0x1CE0000 block, next to the 0x1CD0000 block of MechaSpecFunctionImpl.
            return errorCode + 0x18000000 + 0x1CE0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }


    }
}
