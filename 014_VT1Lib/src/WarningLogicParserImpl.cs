/*
 * Builds a WarningLogicImpl from XML tied to a document given by SetDocument. Parse creates the
 * logic around the document's protocol manager. ParseData loads a separate "warninglgcdata" file
 * found under the document's XML root and parses its root element the same way.
 * ParseGeneralCommand parses command elements through a new VT1ParserUtil each time. SetDocument
 * must come before Parse, because doc and xmlRootPath are used throughout.
 */
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class WarningLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        /// <summary>
        /// This is the result returned by GetParseSynsesisObject, replaced on each Parse call.
        /// </summary>
        protected WarningLogicImpl warningLgc;

        public WarningLogicParserImpl()
        {
            parseElementTable.Add("data",
                                new ParseElement(ParseData));
            parseElementTable.Add("generalcommand",
                                new ParseElement(ParseGeneralCommand));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // ParseData builds file paths from this root.
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            warningLgc = new WarningLogicImpl(protMan);

            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return warningLgc;
        }

        protected virtual bool ParseData(XmlElement element)
        {
            // 制御データファイル名属性取得
            string path = xmlRootPath + "\\" + element.GetAttribute("file");
            // The path is the root, a backslash and the file attribute. With root "cfg" and file
            // "warn.xml" it is cfg\warn.xml. An empty file attribute leaves a path ending in a
            // backslash, which fails to load.
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.Load(path);
            }
            catch
            {
                // Every load failure becomes XMLLackErr, malformed XML included, not only a
                // missing file.
                SetLastError((int)ProtocolManagerErrorNo.XMLLackErr);		// XMLファイル不在エラー
                return false;
            }

            // The root element must be named "warninglgcdata". That root is then passed to the
            // same base parsing used for the top element.
            if (xmlDoc.DocumentElement.Name != "warninglgcdata")
            {
                // XML要素名不正変換エラー
                SetLastError((int)ProtocolManagerErrorNo.XMLElementNameErr);
                return false;
            }

            //制御データ記述用ファイルノードのXML解析
            return base.Parse(xmlDoc.DocumentElement);
        }

        protected virtual bool ParseGeneralCommand(XmlElement element)
        {
            //コマンド解析オブジェクト生成
            try
            {
                IProtocolManager protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
                // A new util is made for each command element, so its LastError reflects only this
                // command.
                VT1ParserUtil vtUtil = new VT1ParserUtil(doc);
                bool ret = vtUtil.ParseGeneralCommand(element, protMan);
                if (!ret)
                {
                    lastError = vtUtil.LastError;
                }

                return ret;
            }
            catch
            {
                // Any exception while parsing the command, including a failed property lookup,
                // becomes an XMLParameterError.
                SetLastError((int)ProtocolManagerErrorNo.XMLParameterError);     // XMLパラメータ不正変換エラー
                return false;
            }
        }


        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x189F0001.
            int fixErrorCode = errorCode + (6 << 26)
                                            + (159 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
