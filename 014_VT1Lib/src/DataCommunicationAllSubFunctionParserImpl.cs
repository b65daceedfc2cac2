/*
 * Builds a DataCommunicationAllSubFunctionImpl from an XML element and fills it with
 * sub-functions. The constructor maps five child element names to handler methods in the inherited
 * parseElementTable. Parse looks up the axis bank manager named by the axisbankman attribute,
 * creates the synthesis object and a ParserUtil, passes the element to base.Parse and then asks
 * the object to validate itself with CheckSetLogic. Load handlers create a nested parser by
 * assembly and class name, while pull handlers take an existing sub-function from a named
 * container; both add the result to the online or offline list. SetDocument must come before
 * Parse, since every step reads doc.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// DataCommunicationAllSubFunctionImpl用のパーサです。
    /// </summary>
    public class DataCommunicationAllSubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// Set only by SetDocument; Parse, every handler and the nested sub-function parsers all
        /// read it, so it must be set before Parse runs.
        /// </summary>
        IDocument doc;        // プロジェクト情報、タスク情報を持ったドキュメントへの参照

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataCommunicationAllSubFunctionParserImpl()
            : base()
        {
            // Each key is a child element name and each value its handler; online elements go
            // through ParseLoadSubFunc or ParsePullSubFunc, offline ones through the two Offline
            // variants.
            parseElementTable.Add("editdatamanlist", new ParseElement(ParseEditDataManList));
            parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
            parseElementTable.Add("pullsubfunc", new ParseElement(ParsePullSubFunc));
            parseElementTable.Add("loadofflinesubfunc", new ParseElement(ParseLoadOfflineSubFunc));
            parseElementTable.Add("pullofflinesubfunc", new ParseElement(ParsePullOfflineSubFunc));
        }

        public override object GetParseSynsesisObject()
        {
            // Returns the object built by the latest Parse call; the load handlers read nested
            // parsers the same way once their Parse has succeeded.
            return synthesisObject;
        }

        /// <summary>
        /// ドキュメントの設定
        /// </summary>
        /// <param name="doc"></param>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// パース処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element)
        {
            // axisbankman is required: an absent attribute reads as an empty string and fails with
            // code 290 before any synthesis object is created.
            string axisBankManStr = element.GetAttribute("axisbankman");
            if (axisBankManStr.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            AxisBankInfoManagerImpl axisBankMan = doc.GetProperty(axisBankManStr) as AxisBankInfoManagerImpl;
            if (axisBankMan == null)
            {
                SetLastError(393);
            }

            // 合成で使う機能部を生成
            synthesisObject = new DataCommunicationAllSubFunctionImpl(doc, axisBankMan);

            // parserutilの生成
            util = new ParserUtil(doc);

            // 読み込みを基底クラスに任せる。
            if (!base.Parse(element))
            {
                return false;
            }
            // CheckSetLogic checks the assembled object as a whole; on failure its own LastError
            // is copied, so the caller sees the object's code rather than a parser code.
            if( !((DataCommunicationAllSubFunctionImpl)synthesisObject).CheckSetLogic() )
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 編集対象とするDataManagerの名前パース処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns>true:pass/false fail</returns>
        protected virtual bool ParseEditDataManList(XmlElement element)
        {
            // A null array means ParserUtil could not produce the name list; its LastError is
            // copied over.
            string[] nameList = util.MakeSeparatorArryAsString(element, "name");
            if (nameList == null)
            {
                lastError = util.LastError;
                return false;
            }

            // Starts true, so an element with no names returns true and registers nothing. The
            // loop stops at the first name AddEditDataManagerName rejects; earlier names stay
            // registered and later ones are not tried. Example: a, b, c with b rejected adds a,
            // copies the object's error and returns false.
            bool registerFlag = true;
            foreach (string registerName in nameList)
            {
                registerFlag = ((DataCommunicationAllSubFunctionImpl)synthesisObject).AddEditDataManagerName(registerName);
                if (!registerFlag)
                {
                    lastError = ((ILastError)synthesisObject).LastError;
                    break;
                }
            }

            return registerFlag;
        }


        /// <summary>
        /// ロード機能部のパース処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseLoadSubFunc(XmlElement element)
        {
            // subfuncassembly and subfuncclass are both required; an empty value in either fails
            // with 290 before any instance is created.
            string assVerStr = element.GetAttribute("subfuncassembly");
            string assembly = element.GetAttribute("subfuncclass");

            if (assVerStr.Equals("") || assembly.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // A null instance means no object could be created from the given assembly and class
            // names, which is reported as 256.
            object function = AssemblyManager.GetInstance().CreateInstance(assVerStr, assembly);

            if (function == null)
            {
                SetLastError(256);
                return false;
            }

            object parsedObject = null;
            // Any exception in this block, such as function not implementing IParser or the nested
            // Parse throwing, is reported as 291. A nested Parse that returns false instead keeps
            // the nested parser's own LastError.
            try
            {
                IDocumentSetter setter = function as IDocumentSetter;
                if (setter != null)
                {
                    // The nested parser receives the same document before parsing, so it resolves
                    // names against the same project data.
                    setter.SetDocument(doc);
                }

                IParser parser = (IParser)function;
                // The nested parser reads this same element, so its attributes sit next to
                // breakoperation, normally and optionally read here.
                if (!parser.Parse(element))
                {
                    lastError = ((ILastError)parser).LastError;
                    return false;
                }

                parsedObject = parser.GetParseSynsesisObject();
            }
            catch
            {
                SetLastError(291);
                return false;
            }

            ISubFunction subFunction = (ISubFunction)parsedObject;

            string breakOperationStr = element.GetAttribute("breakoperation");

            if (subFunction != null)
            {
                // breakoperation is optional and defaults to false; any other value that is not a
                // boolean is reported as error 290.
                if (breakOperationStr.Equals(""))
                {
                    breakOperationStr = "false";
                }
                bool breakOperation;
                if (!bool.TryParse(breakOperationStr, out breakOperation))
                {
                    SetLastError(290);
                    return false;
                }
                subFunction.BreakOperation = breakOperation;
            }
            else
            {
                lastError = util.LastError;
                return false;
            }

            string normallyStr = element.GetAttribute("normally");
            string optionallyStr = element.GetAttribute("optionally");

            // normally and optionally have no default: bool.TryParse accepts only true or false,
            // ignoring case and surrounding white space, so an absent attribute or a value such as
            // 1 fails with 290, while TRUE passes.
            bool normally, optionally;
            if (!bool.TryParse(normallyStr, out normally)
             || !bool.TryParse(optionallyStr, out optionally))
            {
                SetLastError(290);
                return false;
            }

            // The two flags are handed over with the sub-function into the online list; if the
            // synthesis object rejects it, the object's error is returned.
            if (!((DataCommunicationAllSubFunctionImpl)synthesisObject).AddOnlineSubFunction(subFunction, normally, optionally))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// ロード機能部のパース処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseLoadOfflineSubFunc(XmlElement element)
        {
            // Same steps as ParseLoadSubFunc, except that the finished sub-function goes to the
            // offline list through AddOfflineSubFunction.
            string assVerStr = element.GetAttribute("subfuncassembly");
            string assembly = element.GetAttribute("subfuncclass");

            if (assVerStr.Equals("") || assembly.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            object function = AssemblyManager.GetInstance().CreateInstance(assVerStr, assembly);

            if (function == null)
            {
                SetLastError(256);
                return false;
            }

            object parsedObject = null;
            try
            {
                IDocumentSetter setter = function as IDocumentSetter;
                if (setter != null)
                {
                    setter.SetDocument(doc);
                }

                IParser parser = (IParser)function;
                if (!parser.Parse(element))
                {
                    lastError = ((ILastError)parser).LastError;
                    return false;
                }

                parsedObject = parser.GetParseSynsesisObject();
            }
            catch
            {
                SetLastError(291);
                return false;
            }

            ISubFunction subFunction = (ISubFunction)parsedObject;

            string breakOperationStr = element.GetAttribute("breakoperation");

            if (subFunction != null)
            {
                // As in ParseLoadSubFunc, an empty breakoperation becomes false and any other
                // non-boolean value fails with 290.
                if (breakOperationStr.Equals(""))
                {
                    breakOperationStr = "false";
                }
                bool breakOperation;
                if (!bool.TryParse(breakOperationStr, out breakOperation))
                {
                    SetLastError(290);
                    return false;
                }
                subFunction.BreakOperation = breakOperation;
            }
            else
            {
                lastError = util.LastError;
                return false;
            }

            string normallyStr = element.GetAttribute("normally");
            string optionallyStr = element.GetAttribute("optionally");

            bool normally, optionally;
            if (!bool.TryParse(normallyStr, out normally)
             || !bool.TryParse(optionallyStr, out optionally))
            {
                SetLastError(290);
                return false;
            }


            // Offline sub-functions are kept apart from the online ones added by ParseLoadSubFunc
            // and ParsePullSubFunc.
            if (!((DataCommunicationAllSubFunctionImpl)synthesisObject).AddOfflineSubFunction(subFunction, normally, optionally))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 機能部を箪笥から引き出すパース処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParsePullSubFunc(XmlElement element)
        {
            // 流用先の機能部入手
            // 箪笥名の入手
            string containerName = element.GetAttribute("containername");
            // Both names are required; nothing is instantiated here, the sub-function comes from a
            // container the document already holds.
            string subfuncName = element.GetAttribute("subfuncname");

            if (containerName.Equals("") || subfuncName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // オフラインならばこのメソッド(Pull)からここまで来ることはあり得ないが念のため。
            ISubFuncContainer container = (doc.GetProperty(containerName) as ISubFuncContainer
                                            ?? doc.GetFunction(containerName) as ISubFuncContainer);

            // Properties are searched first and functions only when no property of that name is a
            // container, so a container property shadows a function with the same name. Finding
            // neither fails with 396.
            if (container == null)
            {
                SetLastError(396);
                return false;
            }

            // 機能部を入手
            ISubFunction subFunction = container.GetSubFunc(subfuncName);
            if (subFunction == null)
            {
                // lastError is overwritten only when the container reports errors; otherwise it
                // keeps its previous value while the method still returns false.
                ILastError errorSource = container as ILastError;
                if (errorSource != null)
                {
                    lastError = errorSource.LastError;
                }
                return false;
            }

            string normallyStr = element.GetAttribute("normally");
            string optionallyStr = element.GetAttribute("optionally");

            bool normally, optionally;
            if (!bool.TryParse(normallyStr, out normally)
             || !bool.TryParse(optionallyStr, out optionally))
            {
                SetLastError(290);
                return false;
            }

            // The add result is returned directly; on failure the synthesis object's error
            // replaces lastError.
            bool isAdd = ((DataCommunicationAllSubFunctionImpl)synthesisObject).AddOnlineSubFunction(subFunction, normally, optionally);

            if (!isAdd)
            {
                lastError = ((ILastError)synthesisObject).LastError;
            }

            return isAdd;
        }

        /// <summary>
        /// 機能部を箪笥から引き出すパース処理
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParsePullOfflineSubFunc(XmlElement element)
        {
            // 流用先の機能部入手
            // 箪笥名の入手
            string containerName = element.GetAttribute("containername");
            // Mirrors ParsePullSubFunc, with the same container lookup and flag parsing, but adds
            // to the offline list.
            string subfuncName = element.GetAttribute("subfuncname");

            if (containerName.Equals("") || subfuncName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // オフラインならばこのメソッド(Pull)からここまで来ることはあり得ないが念のため。
            ISubFuncContainer container = (doc.GetProperty(containerName) as ISubFuncContainer
                                            ?? doc.GetFunction(containerName) as ISubFuncContainer);

            if (container == null)
            {
                SetLastError(396);
                return false;
            }

            // 機能部を入手
            ISubFunction subFunction = container.GetSubFunc(subfuncName);
            if (subFunction == null)
            {
                ILastError errorSource = container as ILastError;
                if (errorSource != null)
                {
                    lastError = errorSource.LastError;
                }
                return false;
            }

            string normallyStr = element.GetAttribute("normally");
            string optionallyStr = element.GetAttribute("optionally");

            bool normally, optionally;
            if (!bool.TryParse(normallyStr, out normally)
             || !bool.TryParse(optionallyStr, out optionally))
            {
                SetLastError(290);
                return false;
            }

            bool isAdd = ((DataCommunicationAllSubFunctionImpl)synthesisObject).AddOfflineSubFunction(subFunction, normally, optionally);

            if (!isAdd)
            {
                lastError = ((ILastError)synthesisObject).LastError;
            }

            return isAdd;
        }


        /// <summary>
        /// エラーオブジェクトを作成
        /// １行目の情報を付与
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            // Every error raised by this parser itself goes through here, so all of its own codes
            // carry the same offset; codes copied from other objects keep theirs.
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// 変換コードにレイヤとクラスの番号を付与したエラーコードを返します。
        /// </summary>
        /// <param name="errorCoode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCoode)
        {
            // The two constants add 460128256 in total; for example, code 290 becomes 460128546.
            return errorCoode + 402653184 + 57475072;
        }
    }
}
