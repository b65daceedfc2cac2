/*
 * Shared helper for the XML parsers. It creates child parsers from an assembly name and a class
 * name, gives them the same XML root and document or application, and runs them. It also converts
 * attribute text into numbers, arrays, enum codes and resource tables. Built from a document, it
 * also takes the application of the document's series; built from an application, it has no
 * document. Most operations clear lastError on entry and set it on failure, so LastError must be
 * read right after the call in question. Stored codes are the local codes plus a fixed offset.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// パーサー共通ユーティリティ
    /// 子パーサーの生成（アセンブリ名＋クラス名）と属性値の変換を行います。
    /// </summary>
    public class ParserUtil : ILastError
    {
        /// <summary>
        /// ProcessElement の結果
        /// </summary>
        public enum ParseResult
        {
            /// <summary>
            /// Error means a matching parser was named but could not be created or failed to parse;
            /// Ignore means the node was not this helper's to handle.
            /// </summary>
            Error,
            Ignore,
            Success,
        }

        /// <summary>
        /// エラーコード（ローカル）
        /// </summary>
        public enum LastErrorCode
        {
            /// <summary>
            /// These are local codes; SetLastError adds the offset, so CREATEINSTANCE_FAILED is
            /// stored as 0x2D0100.
            /// </summary>
            ERROR_NON = 0,
            CREATEINSTANCE_FAILED = 0x100,
            XML_TAG_ANALYSISFAIL = 0x121,
            XML_ATTRIBUTE_ANALYSISFAIL = 0x122,
            XML_BADPARSER = 0x123,
            OBJECT_NOT_FOUND = 0x18C,
            CONVERT_FAILED = 0x360,
        }

        /// <summary>
        /// リスト属性の区切り文字
        /// </summary>
        protected const char SEPARATOR = '|';

        protected int lastError = 0;
        /// <summary>
        /// Whether doc is set decides how CreateParser wires child parsers and where GetNamedObject
        /// looks names up.
        /// </summary>
        protected IDocument doc = null;
        protected IApplication app = null;
        protected string xmlRootPath = null;

        /// <summary>
        /// コンストラクタ（アプリケーション）
        /// </summary>
        public ParserUtil(IApplication app)
        {
            this.app = app;
            if (app != null)
            {
                this.xmlRootPath = app.XmlRootPath;
            }
        }

        /// <summary>
        /// コンストラクタ（ドキュメント）
        /// </summary>
        public ParserUtil(IDocument doc)
        {
            this.doc = doc;
            if (doc != null)
            {
                this.xmlRootPath = doc.XmlRootPath;
                // app stays null when the document has no series.
                if (doc.Series != null)
                {
                    this.app = doc.Series.Application;
                }
            }
        }

        /// <summary>
        /// 最終エラー（呼出し側からクリアできるよう set 可）
        /// </summary>
        public int LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        /// <summary>
        /// 最終エラーをクリアします。
        /// </summary>
        public void ClearLastError()
        {
            lastError = 0;
        }

        #region 子要素処理

        /// <summary>
        /// 子ノードの共通処理。assembly と class 属性を持つ要素はそのパーサーで解析し、
        /// それ以外は Ignore を返して呼出し側のハンドラに任せます。
        /// </summary>
        public virtual ParseResult ProcessElement(XmlNode node)
        {
            lastError = 0;
            XmlElement element = node as XmlElement;
            // Text and comment nodes give Ignore, not an error.
            if (element == null)
            {
                return ParseResult.Ignore;
            }
            string assemblyName = element.GetAttribute("assembly");
            string className = element.GetAttribute("class");
            // Both attributes are needed; an element with only one of them is also Ignore and is
            // left to the caller's own handlers.
            if (assemblyName.Equals("") || className.Equals(""))
            {
                return ParseResult.Ignore;
            }
            // On Error, lastError holds the code left by ProcessChiledElement.
            return ProcessChiledElement(element, assemblyName, className) ? ParseResult.Success : ParseResult.Error;
        }

        /// <summary>
        /// 指定パーサーで要素を解析します。
        /// </summary>
        public virtual bool ProcessChiledElement(XmlElement element, string assemblyName, string className)
        {
            lastError = 0;
            IParser parser = CreateParser(assemblyName, className);
            if (parser == null)
            {
                return false;
            }
            // The child parser's own error code is passed on unchanged, without this helper's
            // offset.
            if (!parser.Parse(element))
            {
                lastError = parser.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// loadlogic要素：logicassembly / logicclass のパーサーで解析した結果を返します。
        /// </summary>
        public virtual object LoadLogic(XmlElement element)
        {
            return LoadXX(element, "logicassembly", "logicclass");
        }

        /// <summary>
        /// loadfunc要素：funcassembly / funcclass のパーサーで解析した結果を返します。
        /// </summary>
        public virtual object LoadFunc(XmlElement element)
        {
            return LoadXX(element, "funcassembly", "funcclass");
        }

        /// <summary>
        /// view要素：viewassembly / viewclass のパーサーで解析した結果を返します。
        /// </summary>
        public virtual object LoadView(XmlElement element)
        {
            return LoadXX(element, "viewassembly", "viewclass");
        }

        /// <summary>
        /// Shared by LoadLogic, LoadFunc and LoadView, which differ only in the attribute pair; if
        /// either attribute is empty, it sets XML_ATTRIBUTE_ANALYSISFAIL and returns null without
        /// creating anything.
        /// </summary>
        private object LoadXX(XmlElement element, string assemblyAttr, string classAttr)
        {
            lastError = 0;
            string assemblyName = element.GetAttribute(assemblyAttr);
            string className = element.GetAttribute(classAttr);
            if (assemblyName.Equals("") || className.Equals(""))
            {
                SetLastError((int)LastErrorCode.XML_ATTRIBUTE_ANALYSISFAIL);
                return null;
            }
            return LoadXXCore(element, assemblyName, className);
        }

        /// <summary>
        /// パーサーを生成して要素を解析し、解析結果オブジェクトを返します。失敗時は null。
        /// </summary>
        protected virtual object LoadXXCore(XmlElement element, string assemblyName, string className)
        {
            lastError = 0;
            IParser parser = CreateParser(assemblyName, className);
            if (parser == null)
            {
                return null;
            }
            if (!parser.Parse(element))
            {
                lastError = parser.LastError;
                return null;
            }
            // A parse that succeeds but yields no object still returns null, with XML_BADPARSER
            // set, so callers can test for null alone.
            object result = parser.GetParseSynsesisObject();
            if (result == null)
            {
                SetLastError((int)LastErrorCode.XML_BADPARSER);
            }
            return result;
        }

        /// <summary>
        /// パーサーを生成し、XMLルートとドキュメント／アプリケーションを設定します。
        /// </summary>
        protected IParser CreateParser(string assemblyName, string className)
        {
            // A null instance sets CREATEINSTANCE_FAILED, and an object that is not an IParser
            // sets XML_BADPARSER.
            object obj = AssemblyManager.GetInstance().CreateInstance(assemblyName, className);
            if (obj == null)
            {
                SetLastError((int)LastErrorCode.CREATEINSTANCE_FAILED);
                return null;
            }
            IParser parser = obj as IParser;
            if (parser == null)
            {
                SetLastError((int)LastErrorCode.XML_BADPARSER);
                return null;
            }
            parser.XmlRootPath = xmlRootPath;
            // Document wiring comes first: a parser with both setters gets only SetDocument when a
            // document is present, and SetApplication is used only without one.
            if (doc != null && obj is IDocumentSetter)
            {
                ((IDocumentSetter)obj).SetDocument(doc);
            }
            else if (app != null && obj is IApplicationSetter)
            {
                ((IApplicationSetter)obj).SetApplication(app);
            }
            return parser;
        }

        #endregion

        #region ビューオブジェクト取得

        /// <summary>
        /// createviewman要素の topviewman / resman / vdataman / dataman 属性が指すオブジェクトを取得します。
        /// 属性が無い（空）ものは null。
        /// </summary>
        public virtual bool GetViewObj(XmlElement element, out IViewManager topViewMan,
            out object resMan, out object vdataMan, out object dataMan)
        {
            // All outputs are set to null first, so they are defined even when a lookup fails
            // early.
            lastError = 0;
            topViewMan = null;
            resMan = null;
            vdataMan = null;
            dataMan = null;
            object top;
            // The || chain stops at the first failing lookup, leaving later outputs null; an empty
            // attribute is not a failure and leaves only its own output null.
            if (!GetNamedObject(element, "topviewman", out top)
                || !GetNamedObject(element, "resman", out resMan)
                || !GetNamedObject(element, "vdataman", out vdataMan)
                || !GetNamedObject(element, "dataman", out dataMan))
            {
                return false;
            }
            topViewMan = top as IViewManager;
            // A named top object that is not an IViewManager is an error, whereas a missing
            // attribute just leaves topViewMan null.
            if (top != null && topViewMan == null)
            {
                SetLastError((int)LastErrorCode.OBJECT_NOT_FOUND);
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetViewObj（上位ビューマネージャを IViewManager2 で受け取る版）
        /// </summary>
        public virtual bool GetViewObj(XmlElement element, out IViewManager2 topViewMan,
            out object resMan, out object vdataMan, out object dataMan)
        {
            IViewManager top;
            bool ret = GetViewObj(element, out top, out resMan, out vdataMan, out dataMan);
            // A top manager that is an IViewManager but not an IViewManager2 comes back as null
            // here, while the call still returns true.
            topViewMan = top as IViewManager2;
            return ret;
        }

        /// <summary>
        /// 属性値の名前でドキュメント（無ければアプリケーション）のプロパティを取得します。
        /// </summary>
        protected bool GetNamedObject(XmlElement element, string attrName, out object obj)
        {
            obj = null;
            string name = element.GetAttribute(attrName);
            // An empty attribute means the object is optional, so the result is true with obj
            // null.
            if (name.Equals(""))
            {
                return true;
            }
            // The document is searched when present and the application otherwise; a name missing
            // from the document is not looked up in the application.
            obj = (doc != null) ? doc.GetProperty(name) : app.GetProperty(name);
            if (obj == null)
            {
                SetLastError((int)LastErrorCode.OBJECT_NOT_FOUND);
                return false;
            }
            return true;
        }

        #endregion

        #region リソース

        /// <summary>
        /// resdef要素のリソースを読み込みます。
        /// 子要素がある場合は Hashtable（キー = key属性か要素名、値 = value属性か内容）、
        /// 無い場合は文字列（text属性か内容）。
        /// </summary>
        public virtual object ResourceTagRead(XmlElement element)
        {
            lastError = 0;
            Hashtable table = null;
            // The table is created only at the first child element, so an element holding only
            // text or comments yields a string instead.
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }
                if (table == null)
                {
                    table = new Hashtable();
                }
                // Example: <a key="k" value="1"/> stores k → "1", and <b>2</b> stores b → "2"; a
                // later child with the same key replaces the earlier one.
                string key = child.HasAttribute("key") ? child.GetAttribute("key") : child.Name;
                string value = child.HasAttribute("value") ? child.GetAttribute("value") : child.InnerText;
                // A child with elements of its own is a nested table (e.g. model -> group -> label).
                table[key] = child.SelectSingleNode("*") != null ? ResourceTagRead(child) : value;
            }
            if (table != null)
            {
                return table;
            }
            // Without child elements, a text attribute wins over the inner text, even when that
            // attribute is empty.
            if (element.HasAttribute("text"))
            {
                return element.GetAttribute("text");
            }
            return element.InnerText;
        }

        /// <summary>
        /// 小数点の "." を現在のカルチャの小数点記号に置き換えます。
        /// </summary>
        public virtual string ConvertDecimalPoint(string value)
        {
            // Where the current separator is a comma, "1.5" becomes "1,5"; where it is a dot, the
            // value is returned as is.
            string sep = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            if (value == null || sep.Equals("."))
            {
                return value;
            }
            // Only a dot between two digits is replaced, so ".5", "5." and dots between letters
            // stay unchanged.
            return Regex.Replace(value, @"(\d)\.(\d)", "$1" + sep + "$2");
        }

        /// <summary>
        /// 列挙名をコード値（int）に変換します。
        /// 属性 code（数値）または enumassembly / enumclass / enumname。失敗時は null。
        /// </summary>
        public virtual object ConvertEnumStrToCode(XmlElement element)
        {
            lastError = 0;
            try
            {
                // When code is present, it wins and is read as decimal or 0x hex, and the enum
                // attributes are then ignored.
                string code = element.GetAttribute("code");
                if (!code.Equals(""))
                {
                    return Int32ParseHex(code);
                }
                string assemblyName = element.GetAttribute("enumassembly");
                string enumClass = element.GetAttribute("enumclass");
                string enumName = element.GetAttribute("enumname");
                if (assemblyName.Equals("") || enumClass.Equals("") || enumName.Equals(""))
                {
                    SetLastError((int)LastErrorCode.XML_ATTRIBUTE_ANALYSISFAIL);
                    return null;
                }
                // The assembly-qualified name is tried first; if that fails, the assemblies
                // already loaded in the domain are searched by simple name, and the search stops
                // at the first match.
                Type type = Type.GetType(enumClass + ", " + assemblyName, false);
                if (type == null)
                {
                    foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (asm.GetName().Name.Equals(assemblyName))
                        {
                            type = asm.GetType(enumClass, false);
                            break;
                        }
                    }
                }
                if (type == null || !type.IsEnum)
                {
                    SetLastError((int)LastErrorCode.CONVERT_FAILED);
                    return null;
                }
                // Enum.Parse is case-sensitive and throws for an unknown name, which the catch
                // turns into CONVERT_FAILED.
                return Convert.ToInt32(Enum.Parse(type, enumName));
            }
            catch
            {
                SetLastError((int)LastErrorCode.CONVERT_FAILED);
                return null;
            }
        }

        #endregion

        #region 数値変換

        /// <summary>
        /// "0x" で始まれば16進数、それ以外は10進数として変換します。
        /// </summary>
        public int Int32ParseHex(string value)
        {
            // There is no error handling here: bad text, an empty string or "0x" alone throws, and
            // callers catch it. "0x10" gives 16, and "0xFFFFFFFF" converts to -1 instead of
            // failing.
            string s = value.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToInt32(s.Substring(2), 16);
            }
            // The decimal branch uses the current culture's number format.
            return Convert.ToInt32(s);
        }

        public uint UInt32ParseHex(string value)
        {
            string s = value.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return Convert.ToUInt32(s.Substring(2), 16);
            }
            return Convert.ToUInt32(s);
        }

        public byte ByteParseHex(string value)
        {
            string s = value.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                // Values over 255, such as "0x100" or "256", throw an overflow exception.
                return Convert.ToByte(s.Substring(2), 16);
            }
            return Convert.ToByte(s);
        }

        /// <summary>
        /// 属性値を int で取得します（16進可）。失敗時は LastError を設定し 0。
        /// </summary>
        public virtual int GetAttrAsInt(XmlElement element, string attrName)
        {
            lastError = 0;
            try
            {
                // A missing attribute throws inside Int32ParseHex and so returns 0 with an error
                // set; only LastError tells that apart from a real 0.
                return Int32ParseHex(element.GetAttribute(attrName));
            }
            catch
            {
                SetLastError((int)LastErrorCode.XML_ATTRIBUTE_ANALYSISFAIL);
                return 0;
            }
        }

        /// <summary>
        /// 属性値を byte で取得します（16進可）。失敗時は LastError を設定し 0。
        /// </summary>
        public virtual byte GetAttrAsByte(XmlElement element, string attrName)
        {
            lastError = 0;
            try
            {
                return ByteParseHex(element.GetAttribute(attrName));
            }
            catch
            {
                SetLastError((int)LastErrorCode.XML_ATTRIBUTE_ANALYSISFAIL);
                return 0;
            }
        }

        #endregion

        #region 配列変換

        /// <summary>
        /// 属性値を "|" で区切った文字列配列にします。空の属性は空の配列。
        /// </summary>
        public virtual string[] MakeSeparatorArryAsString(XmlElement element, string attrName)
        {
            lastError = 0;
            string value = element.GetAttribute(attrName);
            // An all-blank value gives an empty array; otherwise items are trimmed but empty ones
            // are kept, so "a||b" gives a, "", b.
            if (value.Trim().Equals(""))
            {
                return new string[0];
            }
            string[] items = value.Split(SEPARATOR);
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = items[i].Trim();
            }
            return items;
        }

        public virtual ArrayList MakeSeparatorArryAsArrayList(XmlElement element, string attrName)
        {
            // An empty attribute gives an empty list, never null.
            return new ArrayList(MakeSeparatorArryAsString(element, attrName));
        }

        /// <summary>
        /// 属性値を "|" で区切った uint 配列（16進可）にします。失敗時は null。
        /// </summary>
        public virtual uint[] MakeSeparatorArryAsUint(XmlElement element, string attrName)
        {
            // MakeSeparatorArryAsString clears lastError; an empty attribute gives an empty uint
            // array, not null, while an empty item such as in "1||2" fails the whole call.
            string[] items = MakeSeparatorArryAsString(element, attrName);
            try
            {
                uint[] values = new uint[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    values[i] = UInt32ParseHex(items[i]);
                }
                return values;
            }
            catch
            {
                SetLastError((int)LastErrorCode.CONVERT_FAILED);
                return null;
            }
        }

        /// <summary>
        /// 属性値を int 配列にします。"a-b" は {a, b} の組、それ以外は "|" 区切りのリスト（16進可）。
        /// 失敗時は null。
        /// </summary>
        public virtual int[] MakeArray(XmlElement element, string attrName)
        {
            lastError = 0;
            string value = element.GetAttribute(attrName).Trim();
            if (value.Equals(""))
            {
                SetLastError((int)LastErrorCode.XML_ATTRIBUTE_ANALYSISFAIL);
                return null;
            }
            try
            {
                // The range form needs no separator and a dash after the first character, so "1-5"
                // gives {1, 5} while "-5" is read as one negative number; "1-2-3" has three parts
                // and is rejected.
                if (value.IndexOf(SEPARATOR) < 0 && value.IndexOf('-') > 0)
                {
                    string[] pair = value.Split('-');
                    if (pair.Length != 2)
                    {
                        SetLastError((int)LastErrorCode.XML_ATTRIBUTE_ANALYSISFAIL);
                        return null;
                    }
                    // Only the two ends are returned, not the numbers between them: "0x10-0x20"
                    // gives {16, 32}.
                    return new int[] { Int32ParseHex(pair[0]), Int32ParseHex(pair[1]) };
                }
                // "1|2|0x3" gives {1, 2, 3}; a single bad or empty item throws, and the whole
                // result becomes null.
                string[] items = value.Split(SEPARATOR);
                int[] values = new int[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    values[i] = Int32ParseHex(items[i]);
                }
                return values;
            }
            catch
            {
                SetLastError((int)LastErrorCode.CONVERT_FAILED);
                return null;
            }
        }

        #endregion

        private int GetLastError(int errorCode)
        {
            // For example 0x122 is stored as 0x2D0122.
            return errorCode + 0x2D0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
