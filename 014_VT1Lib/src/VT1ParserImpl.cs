/*
 * Gives every VT1Lib parser a shared element table. The constructor maps each command element name
 * to a handler, and every command handler goes through ParseCommand. ParseCommand needs util to be
 * a VT1ParserUtil and takes the protocol manager from the document. The protocol element adds a
 * version table and then parses its own children with the same table. commandkey and commandkey2
 * pass names to the object being built, provided it implements the matching interface. SetDocument
 * must be called before parsing because the handlers read the document through gm.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Base of the VT1Lib parsers. Besides the Parser2Impl elements it handles the command
    /// definition elements (registered on the document's "ProtocolManager" through VT1ParserUtil),
    /// protocol versions, and the commandkey / commandkey2 elements that give a logic its command
    /// keys. Subclasses create synthesisObject and set util to a VT1ParserUtil before base.Parse.
    /// </summary>
    public abstract class VT1ParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// The document being built.
        /// </summary>
        protected IDocument gm = null;

        /// <summary>
        /// Error-code parts: library-DLL type, VT1ParserImpl class offset, and the missing-setting
        /// code (290).
        /// </summary>
        protected const int LIBRARY_DLL_ERROR_CODE_OFFSET = 0x18000000;
        /// <summary>
        /// 112 &lt;&lt; 16 places this class's value above the low 16 bits. Its value is
        /// 0x00700000, so error 290 becomes 0x18000000 + 0x00700000 + 290.
        /// </summary>
        protected const int VT1LIB_ERROR_CODE_OFFSET = 112 << 16;
        protected const int ERR_PARSE_SETPARAM = 290;

        public VT1ParserImpl()
        {
            // Each element name maps to exactly one handler. The handlers are virtual, so a
            // subclass can change how one element is parsed without touching the table.
            parseElementTable.Add("generalcommand", new ParseElement(this.ParseGeneralCommand));
            parseElementTable.Add("generalcommand2", new ParseElement(this.ParseGeneralCommand2));
            parseElementTable.Add("generalcommand3", new ParseElement(this.ParseGeneralCommand3));
            parseElementTable.Add("basecommand", new ParseElement(this.ParseBaseCommand));
            parseElementTable.Add("logincommand", new ParseElement(this.ParseLoginCommand));
            parseElementTable.Add("singlereadcommand", new ParseElement(this.ParseSingleReadCommand));
            parseElementTable.Add("singlewritecommand", new ParseElement(this.ParseSingleWriteCommand));
            parseElementTable.Add("fulladdressreadcommand", new ParseElement(this.ParseFullAddressReadCommand));
            parseElementTable.Add("fulladdresswritecommand", new ParseElement(this.ParseFullAddressWriteCommand));
            parseElementTable.Add("maskaddressreadcommand", new ParseElement(this.ParseMaskAddressReadCommand));
            parseElementTable.Add("maskaddresswritecommand", new ParseElement(this.ParseMaskAddressWriteCommand));
            parseElementTable.Add("nonaddressreadcommand", new ParseElement(this.ParseNonAddressReadCommand));
            parseElementTable.Add("nonaddresswritecommand", new ParseElement(this.ParseNonAddressWriteCommand));
            parseElementTable.Add("protocol", new ParseElement(this.ParseProtocol));
            parseElementTable.Add("commandkey", new ParseElement(this.ParseCommandKey));
            parseElementTable.Add("commandkey2", new ParseElement(this.ParseCommandKey2));
        }

        #region IDocumentSetter
        public void SetDocument(IDocument doc)
        {
            this.gm = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion

        #region コマンド定義要素

        /// <summary>
        /// The command handlers differ only in which VT1ParserUtil method they call. The lambda
        /// delays that call until ParseCommand has checked util and fetched the protocol manager.
        /// </summary>
        protected virtual bool ParseGeneralCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseGeneralCommand(element, p));
        }
        protected virtual bool ParseGeneralCommand2(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseGeneralCommand2(element, p));
        }
        protected virtual bool ParseGeneralCommand3(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseGeneralCommand3(element, p));
        }
        protected virtual bool ParseLoginCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseLoginCommand(element, p));
        }
        protected virtual bool ParseBaseCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseBaseCommand(element, p));
        }
        protected virtual bool ParseSingleReadCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseSingleReadCommand(element, p));
        }
        protected virtual bool ParseSingleWriteCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseSingleWriteCommand(element, p));
        }
        protected virtual bool ParseFullAddressReadCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseFullAddressReadCommand(element, p));
        }
        protected virtual bool ParseFullAddressWriteCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseFullAddressWriteCommand(element, p));
        }
        protected virtual bool ParseMaskAddressReadCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseMaskAddressReadCommand(element, p));
        }
        protected virtual bool ParseMaskAddressWriteCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseMaskAddressWriteCommand(element, p));
        }
        protected virtual bool ParseNonAddressReadCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseNonAddressReadCommand(element, p));
        }
        protected virtual bool ParseNonAddressWriteCommand(XmlElement element)
        {
            return ParseCommand(element, (u, p) => u.ParseNonAddressWriteCommand(element, p));
        }

        /// <summary>
        /// Registers one command on the document's protocol manager through VT1ParserUtil.
        /// </summary>
        private bool ParseCommand(XmlElement element, Func<VT1ParserUtil, IProtocolManager, bool> parse)
        {
            // If util is not a VT1ParserUtil, including when it is null, parsing fails with 800
            // before the document is read.
            VT1ParserUtil vt1Util = util as VT1ParserUtil;
            if (vt1Util == null)
            {
                SetLastError(800);
                return false;
            }
            // Fetched from the document for each element, which is why SetDocument must already
            // have run.
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            bool ret = parse(vt1Util, protMan);
            if (!ret)
            {
                // On failure the utility's own error code is kept rather than a code from this
                // class.
                this.lastError = util.LastError;
            }
            return ret;
        }

        #endregion

        #region protocol / commandkey 要素

        /// <summary>
        /// protocol要素: selects the command version table, then parses the commands inside it.
        /// </summary>
        protected virtual bool ParseProtocol(XmlElement element)
        {
            string version = element.GetAttribute("version");
            if (version.Equals(""))
            {
                // A protocol element needs a version; when it is empty or missing, parsing fails
                // before any table is added.
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            // The version table exists before the children are read. base.Parse walks this
            // element's children with the same table, so command elements nested here use the
            // handlers above.
            protMan.AddCommandVersionTable(version);
            return base.Parse(element);
        }

        /// <summary>
        /// commandkey要素: name gives the logic its command key.
        /// </summary>
        protected virtual bool ParseCommandKey(XmlElement element)
        {
            // 299 is used when commandkey sits under an object that cannot take a key, and 290
            // when the name is empty.
            if (!(synthesisObject is ICommandKeyName))
            {
                SetLastError(299);
                return false;
            }
            string name = element.GetAttribute("name");
            if (name.Equals(""))
            {
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }
            bool ret = ((ICommandKeyName)synthesisObject).SetCommandKeyName(name);
            // Only an object that also reports errors passes its code on; otherwise false is
            // returned without lastError being set here.
            if (!ret && synthesisObject is ILastError)
            {
                this.lastError = ((ILastError)synthesisObject).LastError;
            }
            return ret;
        }

        /// <summary>
        /// commandkey2要素: name is the logic's role for the command, addrmapkey the address map key.
        /// </summary>
        protected virtual bool ParseCommandKey2(XmlElement element)
        {
            if (!(synthesisObject is ICommandKeyName2))
            {
                SetLastError(299);
                return false;
            }
            string name = element.GetAttribute("name");
            string addrMapKey = element.GetAttribute("addrmapkey");
            if (name.Equals("") || addrMapKey.Equals(""))
            {
                SetLastError(ERR_PARSE_SETPARAM);
                return false;
            }
            bool ret = ((ICommandKeyName2)synthesisObject).SetCommandKeyName(name, addrMapKey);
            if (!ret)
            {
                // ICommandKeyName2 exposes LastError itself, so unlike commandkey no extra
                // interface check is needed.
                this.lastError = ((ICommandKeyName2)synthesisObject).LastError;
            }
            return ret;
        }

        #endregion

        #region エラー処理
        /// <summary>
        /// Only computes the code, while SetLastError stores it. Example: 290 gives 0x18000000 +
        /// 0x00700000 + 0x122 = 0x18700122.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + LIBRARY_DLL_ERROR_CODE_OFFSET + VT1LIB_ERROR_CODE_OFFSET;
        }
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
