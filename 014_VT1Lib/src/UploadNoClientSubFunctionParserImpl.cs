/*
 * Parses the configuration of an upload function for the case with no client program, building an
 * UploadNoClientSubFunctionImpl and loading sub-functions into it. SetDocument must be called
 * before Parse, because both the new logic and its ParserUtil are built from the stored document.
 * Each "loadsubfunc" child creates a parser from an assembly and class, lets it parse the same
 * element, applies the breakoperation flag to the resulting sub-function and registers that
 * sub-function under keyname. After base parsing, the logic must pass CheckSetLogic and then
 * CheckSetSubFunc, and on failure its error code becomes this parser's.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
    /// VT1用アップロード用サブファンクション解析クラス
    /// クライアントプログラムがない場合
	/// </summary>
    public class UploadNoClientSubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントクラスアドレス
        /// </summary>
        protected IDocument doc = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploadNoClientSubFunctionParserImpl()
            : base()
        {
            parseElementTable.Add("loadsubfunc", new ParseElement(ParseLoadSubFunc));
        }

        /// <summary>
        /// ドキュメントのセット
        /// </summary>
        /// <param name="doc">ドキュメントクラスアドレス</param>
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The root path is taken from the document, so a null document throws here.
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析クラスを返す
        /// </summary>
        /// <returns>解析クラスアドレス</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>終了状況</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Each Parse call builds a new logic, so sub-functions from an earlier parse are not
            // carried over.
            synthesisObject = new UploadNoClientSubFunctionImpl(doc);
            util = new ParserUtil(doc);
            if (!base.Parse(element))
            {
                return false;
            }
            // The two checks run in order. The first one that fails stops parsing and its
            // LastError is copied.
            if (!((IAddLogic)synthesisObject).CheckSetLogic())
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }
            if (!((IAddSubFunc)synthesisObject).CheckSetSubFunc())
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// サブファンクションの解析と読込み
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>終了状況</returns>
        protected virtual bool ParseLoadSubFunc(XmlElement element)
        {
            // XMLからサブファンクションを取出し、実行クラスに登録する
            string subFunctionPath = element.GetAttribute("subfuncassembly");
            string subFunctionName = element.GetAttribute("subfuncclass");
            // Both attributes are required, and a missing or empty one gives error 290.
            if (subFunctionPath.Equals("") || subFunctionName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            object parser = AssemblyManager.GetInstance().CreateInstance(subFunctionPath, subFunctionName);
            // A null instance gives error 256, and nothing further is parsed.
            if (parser == null)
            {
                SetLastError(256);
                return false;
            }
            object o = null;
            try
            {
                // The loaded parser gets the same document only if it implements IDocumentSetter.
                if (parser is IDocumentSetter)
                {
                    ((IDocumentSetter)parser).SetDocument(doc);
                }
                // The sub-parser gets this same loadsubfunc element. If the instance is not an
                // IParser, or fails and is not an ILastError, the cast throws and the catch
                // reports error 291.
                if (!((IParser)parser).Parse(element))
                {
                    lastError = ((ILastError)parser).LastError;
                    return false;
                }
                o = ((IParser)parser).GetParseSynsesisObject();
            }
            catch
            {
                SetLastError(291);
                return false;
            }
            string breakOperation = element.GetAttribute("breakoperation");
            // A null result is reported with util.LastError, from the ParserUtil built in Parse,
            // not with the sub-parser's code.
            if (o != null)
            {
                // A missing breakoperation attribute means false; any other text that
                // Boolean.TryParse rejects is reported as error 290.
                if (breakOperation.Equals(""))
                {
                    breakOperation = "false";
                }
                // Boolean.TryParse accepts "True" or "false" in any letter case, so "TRUE" sets
                // the flag and "1" or "yes" fails.
                bool bBreakOperation;
                // The casts to ISubFunction and IFunction on the next line are outside the try
                // block, so an object of another type throws out of this method instead of setting
                // an error code.
                if (!Boolean.TryParse(breakOperation, out bBreakOperation))
                {
                    SetLastError(290);
                    return false;
                }
                ((IFunction)((ISubFunction)o)).BreakOperation = bBreakOperation;
            }
            else
            {
                lastError = util.LastError;
                return false;
            }

            // An empty keyname is passed on unchanged. If AddSubFunc refuses it, the logic's error
            // code is copied.
            string keyName = element.GetAttribute("keyname");
            if (!((IAddSubFunc)synthesisObject).AddSubFunc(keyName, (ISubFunction)o))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// エラーファイルエラーコードをlastErrorにセットする
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// エラーコードをエラーファイルのコードに変換する
        /// </summary>
        /// <param name="errorCode">通信部エラーコード</param>
        /// <returns>エラーファイルエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // 290 becomes 290 + 402653184 + 59572224 = 462225698.
            return errorCode + 402653184 + 59572224;
        }
    }
}
