/*
 * Extends the element-dispatch parser with handlers that load code-conversion logic objects and
 * convert code strings into message numbers. They store the results, along with keys, logic
 * objects, functions and resources, into synthesisObject; most storing handlers first check that
 * it has the interface they need. Conversion works through shared fields: a load element fills one
 * of four logic slots, codedata converts its code with convertLogic into convertCodeNo, and a
 * message handler then copies convertCodeNo into the target. A message element either nests its
 * own load and codedata children, which the base loop parses, or carries a code attribute
 * converted with the common logic. A failure returns false and leaves either an offset error
 * number raised here in lastError or the number reported by the failing collaborator, copied
 * unchanged.
 */
using System;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// Parser2実装クラス
    /// </summary>
    public class Parser2Impl : ParserImpl
    {
        #region 定数

        /// <summary>
        /// 必須属性が足りない（ローカルエラーコード）
        /// </summary>
        public const int PARSE_PARAMERTER_NOT_ENOUGH = 290;

        /// <summary>
        /// 派生パーサーが要素ごとのエラーコードを割り当てる基点（ローカルエラーコード）
        /// </summary>
        protected const int TagErrorBase = 0x200;

        /// <summary>
        /// 派生パーサーのローカルエラーコード
        /// </summary>
        protected const int EC_NOVDATAMAN = 289;            // 要素が vdataman でない
        /// <summary>
        /// The handlers below pass bare literals to SetLastError instead of these names. The
        /// literal 290 has the same value as EC_DENIEDPARAM and ErrorKind.INVALID_PARAMETER, 289
        /// the same as EC_NOVDATAMAN, and 864 the same as EC_BADSTRING and
        /// ErrorKind.CONVERT_FAILED.
        /// </summary>
        protected const int EC_DENIEDPARAM = 290;           // 必須属性が無い・不正
        protected const int EC_NODOCUMENT = 393;            // ドキュメントにプロパティが無い
        protected const int EC_NOSYNTHESISOBJECT = 396;     // 先に生成された解析結果が無い
        protected const int EC_BADSTRING = 864;             // 文字列を変換できない

        /// <summary>
        /// ライブラリDLL層のエラーコード基点（派生パーサーのクラス別オフセットと足して使う）
        /// </summary>
        protected const int LOADLOGIC_ERRORCODE = 0x18000000;

        /// <summary>
        /// 派生パーサー共通のローカルエラーコード
        /// </summary>
        public enum ErrorKind
        {
            CREATEINSTANCE_FAILED = 256,
            PARSE_FAILED = 257,
            INVALID_PARAMETER = 290,
            FUNCTION_NOT_FOUND = 394,
            NOT_IMPLEMENTED = 299,
            CONVERT_FAILED = 864,
        }

        #endregion

        #region フィールド

        /// <summary>
        /// 共通コード変換インターフェース
        /// </summary>
        protected IConvertLogic commonConvertLogic = null;

        /// <summary>
        /// 元コード変換インターフェース
        /// </summary>
        protected IConvertLogic orgCodeConvertLogic = null;

        /// <summary>
        /// 新コード変換インターフェース
        /// </summary>
        protected IConvertLogic newCodeConvertLogic = null;

        /// <summary>
        /// コード変換インターフェース
        /// </summary>
        protected IConvertLogic convertLogic = null;

        /// <summary>
        /// 変換後コード
        /// </summary>
        protected int convertCodeNo = 0;

        /// <summary>
        /// 解析結果格納オブジェクト
        /// </summary>
        protected object synthesisObject = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Parser2Impl()
        {
            // These handlers are added on top of the include handler, which the ParserImpl
            // constructor registers first. Keys are compared exactly with the child node's Name.
            // Hashtable.Add throws ArgumentException on a repeated key, so a derived constructor
            // that Adds one of these names again throws.
            parseElementTable.Add("loadcommonconvertlogic", new ParseElement(this.ParseLoadCommonConvertLogic));
            parseElementTable.Add("loadorgcodeconvertlogic", new ParseElement(this.ParseLoadOrgCodeConvertLogic));
            parseElementTable.Add("loadnewcodeconvertlogic", new ParseElement(this.ParseLoadNewCodeConvertLogic));
            parseElementTable.Add("loadconvertlogic", new ParseElement(this.ParseLoadConvertLogic));
            parseElementTable.Add("codedata", new ParseElement(this.ParseCodeData));
            parseElementTable.Add("codedata2", new ParseElement(this.ParseCodeData2));
            parseElementTable.Add("completemessage", new ParseElement(this.ParseCompleteMessage));
            parseElementTable.Add("errormessage", new ParseElement(this.ParseErrorMessage));
            parseElementTable.Add("swapmessage", new ParseElement(this.ParseSwapMessage));
            parseElementTable.Add("confirmingmessage", new ParseElement(this.ParseConfirmingMessage));
            parseElementTable.Add("confirmingmessage2", new ParseElement(this.ParseConfirmingMessage2));
            parseElementTable.Add("relationcontrolname", new ParseElement(this.ParseRelationControlName));
            parseElementTable.Add("loadlogic", new ParseElement(this.ParseLoadLogic));
            parseElementTable.Add("loadfunc", new ParseElement(this.ParseLoadFunc));
            parseElementTable.Add("data", new ParseElement(this.ParseData));
            parseElementTable.Add("resource", new ParseElement(this.ParseResource));
            parseElementTable.Add("resdef", new ParseElement(this.ParseResDef));
            parseElementTable.Add("funcenablemode", new ParseElement(this.ParseFuncEnableMode));
        }
        #endregion

        #region 解析実装処理

        /// <summary>
        /// loadcommonconvertlogic要素解析
        /// </summary>
        protected virtual bool ParseLoadCommonConvertLogic(XmlElement element)
        {
            // The slot is cleared before loading, so a failed element leaves it null instead of
            // keeping an earlier logic. A later conversion that needs the common logic then fails
            // with 293 in ConvertCodeData.
            commonConvertLogic = null;
            IConvertLogic logic = this.LoadConvertLogic(element);
            if (logic == null)
            {
                return false;
            }
            this.commonConvertLogic = logic;
            return true;
        }

        /// <summary>
        /// loadorgcodeconvertlogic要素解析
        /// </summary>
        protected virtual bool ParseLoadOrgCodeConvertLogic(XmlElement element)
        {
            // Cleared first so a failed load leaves no earlier logic behind. While this slot is
            // null, ParseSwapMessage converts orgcode with commonConvertLogic instead.
            orgCodeConvertLogic = null;
            IConvertLogic logic = this.LoadConvertLogic(element);
            if (logic == null)
            {
                return false;
            }
            this.orgCodeConvertLogic = logic;
            return true;
        }
        /// <summary>
        /// loadnewcodeconvertlogic要素解析
        /// </summary>
        protected virtual bool ParseLoadNewCodeConvertLogic(XmlElement element)
        {
            // Cleared first like the other slots. While this slot is null, ParseSwapMessage
            // converts newcode with commonConvertLogic instead.
            newCodeConvertLogic = null;
            IConvertLogic logic = this.LoadConvertLogic(element);
            if (logic == null)
            {
                return false;
            }
            this.newCodeConvertLogic = logic;
            return true;
        }
        /// <summary>
        /// Shared by the four load handlers. Both logicassembly and logicclass must be non-empty,
        /// otherwise the error is 290; GetAttribute also returns an empty string for a missing
        /// attribute. The instance comes from AssemblyManager, and a null result gives 256. The
        /// explicit cast throws InvalidCastException, not caught here, if the created type does not
        /// implement IConvertLogic.
        /// </summary>
        private IConvertLogic LoadConvertLogic(XmlElement element)
        {
            String assemblyName = element.GetAttribute("logicassembly");
            String className = element.GetAttribute("logicclass");
            if (assemblyName.Equals("") || className.Equals(""))
            {
                SetLastError(290);
                return null;
            }

            Object obj = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
            if (obj == null)
            {
                SetLastError(256);
                return null;
            }
            return (IConvertLogic)obj;
        }
        /// <summary>
        /// loadconvertlogic要素解析
        /// </summary>
        protected virtual bool ParseLoadConvertLogic(XmlElement element)
        {
            // convertLogic is the slot ParseCodeData reads. The message handlers overwrite it with
            // commonConvertLogic when they have no children, so a logic loaded here lasts only
            // until the next such element.
            convertLogic = null;
            IConvertLogic logic = this.LoadConvertLogic(element);
            if (logic == null)
            {
                return false;
            }
            this.convertLogic = logic;
            return true;
        }

        /// <summary>
        /// codedata要素解析
        /// </summary>
        protected virtual bool ParseCodeData(XmlElement element)
        {
            // 属性「code」取得
            String strCode = element.GetAttribute("code");
            // codedata needs a non-empty code attribute. The converted number is not returned but
            // left in convertCodeNo, which the enclosing completemessage, errormessage or
            // confirmingmessage handler reads once base.Parse returns.
            if (strCode.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // Converts with whatever convertLogic holds at this moment. Children are parsed in
            // document order, so inside a message element a loadconvertlogic sibling must come
            // before codedata. A result of -1 means failure, and ConvertCodeData has already set
            // lastError.
            int convertCode = this.ConvertCodeData(this.convertLogic, strCode);
            if (convertCode == -1)
            {
                return false;
            }

            this.convertCodeNo = convertCode;
            return true;
        }
        /// <summary>
        /// codedata2要素解析
        /// </summary>
        protected virtual bool ParseCodeData2(XmlElement element)
        {
            // 属性「key」「code」取得
            String strMsgKey = element.GetAttribute("key");
            String strCode = element.GetAttribute("code");
            // Both key and code are required, otherwise the error is 290. Unlike codedata, the
            // code is always converted with commonConvertLogic, whatever convertLogic holds. The
            // result goes straight into the key-to-code table instead of convertCodeNo.
            if (strMsgKey.Equals("") || strCode.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            int convertCode = this.ConvertCodeData(this.commonConvertLogic, strCode);
            if (convertCode == -1)
            {
                return false;
            }

            // The cast assumes synthesisObject implements IConfirmingMessageCode2, which
            // ParseConfirmingMessage2 checks before its no-children call. When the pair is
            // refused, the error number is taken from the object's own ILastError.
            bool result = ((IConfirmingMessageCode2)synthesisObject).AddConfirmingMessageCode(strMsgKey, convertCode);
            if (!result)
            {
                this.lastError = ((ILastError)synthesisObject).LastError;
            }
            return result;
        }

        /// <summary>
        /// Returns the converted code or -1. A null logic, either never loaded or cleared by a
        /// failed load, gives 293 + 7012352 = 7012645. A -1 from the logic copies the logic's own
        /// LastError without this class's offset, so callers only test for -1 and return false.
        /// Because -1 is the failure sentinel, a logic cannot return -1 as a real code.
        /// </summary>
        protected virtual int ConvertCodeData(IConvertLogic logic, string codeStr)
        {
            if (logic == null)
            {
                SetLastError(293);
                return -1;
            }
            int convertCode = logic.ConvertCodeData(codeStr);
            if (convertCode == -1)
            {
                this.lastError = logic.LastError;
            }
            return convertCode;
        }

        /// <summary>
        /// completemessage要素解析
        /// </summary>
        protected virtual bool ParseCompleteMessage(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is ICompleteMessageCode))
            {
                SetLastError(304);
                return false;
            }
            // 変換論理取得
            bool result = false;
            // With children, base.Parse runs them through the handler table, typically
            // loadconvertlogic then codedata, which set convertLogic and convertCodeNo. Without
            // children, the element's own code attribute is converted with commonConvertLogic.
            // Either way the stored code is whatever convertCodeNo holds afterwards, so the
            // children must include a codedata to supply a fresh value.
            if (element.HasChildNodes)
            {
                result = base.Parse(element);
            }
            else
            {
                // ParseCodeData reads only convertLogic, so the common logic has to be placed
                // there. The change persists: later codedata elements also convert with the common
                // logic until a loadconvertlogic replaces it.
                this.convertLogic = this.commonConvertLogic;
                result = this.ParseCodeData(element);
            }

            // メッセージコードを格納
            if (result)
            {
                ((ICompleteMessageCode)synthesisObject).CompleteMessageCode = this.convertCodeNo;
            }

            return result;
        }

        /// <summary>
        /// errormessage要素解析
        /// </summary>
        protected virtual bool ParseErrorMessage(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IErrorMessageCode))
            {
                SetLastError(298);
                return false;
            }
            // 変換論理取得
            bool result = false;
            // Same two-way choice as completemessage. The interface check above also fails with
            // 298 when synthesisObject is null, because the is test is false for null.
            if (element.HasChildNodes)
            {
                result = base.Parse(element);
            }
            else
            {
                this.convertLogic = this.commonConvertLogic;
                result = this.ParseCodeData(element);
            }

            // メッセージコードを格納
            if (result)
            {
                ((IErrorMessageCode)synthesisObject).ErrorMessageCode = this.convertCodeNo;
            }
            return result;
        }

        /// <summary>
        /// swapmessage要素解析
        /// </summary>
        protected virtual bool ParseSwapMessage(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is ISwapMessageCode))
            {
                SetLastError(295);
                return false;
            }

            // The try turns any exception in the conversions or casts below into 864 + 7012352 =
            // 7013216, replacing any number already set. Such exceptions include one thrown by a
            // conversion logic or by the ILastError cast.
            try
            {
                // 属性「orgcode」取得
                String orgCode = element.GetAttribute("orgcode");
                // 属性「newcode」取得
                String newCode = element.GetAttribute("newcode");
                // Both orgcode and newcode must be non-empty. Neither goes through convertLogic or
                // convertCodeNo, so this handler leaves the state used by codedata untouched.
                if (orgCode.Equals("") || newCode.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 変換論理取得
                IConvertLogic logic = this.orgCodeConvertLogic;
                // Each side falls back on its own. If only loadcommonconvertlogic was seen, both
                // codes use the common logic. If loadorgcodeconvertlogic was also seen, orgcode
                // uses it while newcode still uses the common one.
                if (logic == null)
                {
                    logic = this.commonConvertLogic;
                }
                int convertOrgCode = this.ConvertCodeData(logic, orgCode);
                if (convertOrgCode == -1)
                {
                    return false;
                }


                logic = this.newCodeConvertLogic;
                if (newCodeConvertLogic == null)
                {
                    logic = this.commonConvertLogic;
                }
                int convertNewCode = this.ConvertCodeData(logic, newCode);
                if (convertNewCode == -1)
                {
                    return false;
                }

                // 置換メッセージマッピングテーブルに追加
                bool result = ((ISwapMessageCode)synthesisObject).AddSwapMessageCode(convertOrgCode, convertNewCode);
                // The original and new codes are added as one mapping. A refused pair takes its
                // error number from the object's ILastError.
                if (!result)
                {
                    this.lastError = ((ILastError)synthesisObject).LastError;
                }

                return result;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// confirmingmessage要素解析
        /// </summary>
        protected virtual bool ParseConfirmingMessage(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IConfirmingMessageCode))
            {
                SetLastError(296);
                return false;
            }
            
            // 変換論理取得
            bool result = false;
            // Same choice as completemessage: either nested children or the element's own code
            // attribute converted with commonConvertLogic. The code is stored only when parsing or
            // conversion succeeded.
            if (element.HasChildNodes)
            {
                result = base.Parse(element);
            }
            else
            {
                this.convertLogic = this.commonConvertLogic;
                result = this.ParseCodeData(element);
            }

            // メッセージコードを格納
            if (result)
            {
                ((IConfirmingMessageCode)synthesisObject).ConfirmingMessageCode = this.convertCodeNo;
            }

            return true;
        }

        /// <summary>
        /// confirmingmessage2要素解析
        /// </summary>
        protected virtual bool ParseConfirmingMessage2(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IConfirmingMessageCode2))
            {
                SetLastError(297);
                return false;
            }

            // 変換論理取得
            bool result = false;
            // Nested children go through base.Parse, where each codedata2 child adds its own key
            // and code, so one element can register several keys. Without children, the element
            // itself must carry key and code. Nothing passes through convertCodeNo here.
            if (element.HasChildNodes)
            {
                result = base.Parse(element);
            }
            else
            {
                this.convertLogic = this.commonConvertLogic;
                result = this.ParseCodeData2(element);
            }

            return result;
        }

        /// <summary>
        /// relationcontrolname要素解析
        /// </summary>
        protected virtual bool ParseRelationControlName(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IFunctionEx2))
            {
                SetLastError(294);
                return false;
            }

            // 属性「name」取得
            String name = element.GetAttribute("name");
            // An empty or missing name fails with 290. Otherwise the name is assigned straight to
            // the property, and the object has no way to refuse it.
            if (name.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // 操作権限対応項目名称を設定
            ((IFunctionEx2)synthesisObject).ControlName = name;

            return true;
        }

        /// <summary>
        /// loadlogic要素解析
        /// </summary>
        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IAddLogic))
            {
                SetLastError(299);
                return false;
            }

            // 属性「keyname」取得
            String keyname = element.GetAttribute("keyname");
            // A missing keyname is reported as 289, not the 290 used for missing attributes
            // elsewhere. util.LoadLogic reads the rest of the element, and its own LastError is
            // copied unchanged when it returns null.
            if (keyname.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            Object logic = util.LoadLogic(element);
            if (logic == null)
            {
                this.lastError = util.LastError;
                return false;
            }

            // The logic is stored under keyname. AddLogic decides what a repeated keyname does,
            // and a refusal copies the object's ILastError.
            bool result = ((IAddLogic)synthesisObject).AddLogic(keyname, logic);
            if (!result)
            {
                this.lastError = ((ILastError)synthesisObject).LastError;
            }
            return result;
        }

        /// <summary>
        /// loadfunc要素解析
        /// </summary>
        protected virtual bool ParseLoadFunc(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is DataManagerBaseImpl))
            {
                // loadfunc needs the concrete DataManagerBaseImpl type rather than an interface.
                // Any other synthesisObject, including null, fails with 300.
                SetLastError(300);
                return false;
            }

            // 属性「keyname」取得
            String keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            Object func = util.LoadFunc(element);
            if (func == null)
            {
                this.lastError = util.LastError;
                return false;
            }

            // The loaded object is cast to IFunction, which throws InvalidCastException, not
            // caught here, if util.LoadFunc returns another type. A refused key copies
            // DataManagerBaseImpl.LastError.
            if (!((DataManagerBaseImpl)synthesisObject).AddFunction(keyname, (IFunction)func))
            {
                this.lastError = ((DataManagerBaseImpl)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// data要素解析
        /// </summary>
        protected virtual bool ParseData(XmlElement element)
        {
            // data and resource share one path. The named file's root element is loaded and its
            // children are parsed through the same handler table, so a data file may itself
            // contain data, resource or include elements and parsing recurses. The root element's
            // own name and attributes are not examined.
            XmlElement fileElement = this.LoadXmlFile(element);
            if (fileElement == null)
            {
                return false;
            }
            return base.Parse(fileElement);
        }

        /// <summary>
        /// resource要素解析
        /// </summary>
        protected virtual bool ParseResource(XmlElement element)
        {
            XmlElement fileElement = this.LoadXmlFile(element);
            if (fileElement == null)
            {
                return false;
            }
            return base.Parse(fileElement);
        }

        /// <summary>
        /// The path is xmlRootPath, a backslash and the file attribute; a null xmlRootPath
        /// concatenates as an empty string. XmlResolver is set to null so external DTDs and
        /// entities referenced by the file are not fetched. Any exception, such as a missing file
        /// or malformed XML, becomes 288 and null.
        /// </summary>
        private XmlElement LoadXmlFile(XmlElement element)
        {
            try
            {
                String path = this.xmlRootPath + "\\" + element.GetAttribute("file");
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                XmlElement fileElement = xmlDoc.DocumentElement;
                // A null root sets 289 but is still returned, so callers test for null either way.
                if (fileElement == null)
                {
                    SetLastError(289);
                }
                return fileElement;
            }
            catch
            {
                SetLastError(288);
                return null;
            }
        }


        /// <summary>
        /// funcenablemode要素解析
        /// </summary>
        protected virtual bool ParseFuncEnableMode(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IPreStop))
            {
                // A synthesisObject without IPreStop fails with 864, the same number the catch
                // below sets for exceptions.
                SetLastError(864);
                return false;
            }
            try
            {
                // 属性「name」取得
                String name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // 利用可能条件名称を設定
                bool result = ((IPreStop)synthesisObject).SetFunctionEnableModeName(name);
                // SetFunctionEnableModeName may refuse the name, in which case its ILastError
                // number is copied. Exceptions from that call or the casts land in the catch as
                // 864 + 7012352.
                if (!result)
                {
                    this.lastError = ((ILastError)synthesisObject).LastError;
                }

                return result;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// resdef要素解析
        /// </summary>
        protected virtual bool ParseResDef(XmlElement element)
        {
            // インターフェースのチェック
            if (!(synthesisObject is IResourceData))
            {
                SetLastError(301);
                return false;
            }

            // 属性「name」取得
            String name = element.GetAttribute("name");
            if (name.Equals(""))
            {
                SetLastError(289);
                return false;
            }

            // Failure is judged by util.LastError being non-zero, not by the returned object. A
            // null resource with no reported error is therefore still passed to AddResource under
            // name. A missing name gives 289.
            Object resource = util.ResourceTagRead(element);
            if (util.LastError != 0)
            {
                this.lastError = util.LastError;
                return false;
            }

            bool result = ((IResourceData)synthesisObject).AddResource(name, resource);
            if (!result)
            {
                this.lastError = ((ILastError)synthesisObject).LastError;
            }
            return result;
        }


        /// <summary>
        /// Each parser class keeps its own private offset pair, so the stored number depends on
        /// which class raised the error. Codes set by this class's methods get 7012352 added, so
        /// 290 becomes 7012642, while Parser3Impl and ParserImpl add their own offsets. Numbers
        /// copied from collaborators bypass this pair.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return (errorCode + 7012352);
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
