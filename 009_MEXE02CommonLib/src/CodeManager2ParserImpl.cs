/*
 * Extends the codeman parser so that code elements may contain subcode children. CreateCodeManager
 * supplies a CodeManager2, and CreateCodeItem builds a CodeItem2 whose subcode table is filled
 * from those children.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;codeman keyname="..."&gt;&lt;code code="0x30" message="..." cause="..." measures="..."&gt;
    /// &lt;subcode code="1" message="..." cause="..." measures="..."/&gt;…&lt;/code&gt;…&lt;/codeman&gt;
    /// を解析し、CodeManager2 をドキュメントのプロパティ keyname に登録します。
    /// </summary>
    public class CodeManager2ParserImpl : CodeManagerParserImpl
    {
        protected override CodeManager CreateCodeManager()
        {
            return new CodeManager2();
        }

        protected override CodeItem CreateCodeItem(int code, XmlElement element)
        {
            CodeItem2 item = new CodeItem2(code, element.GetAttribute("message"),
                element.GetAttribute("cause"), element.GetAttribute("measures"));
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement sub = node as XmlElement;
                // Children other than subcode elements are ignored.
                if (sub == null || sub.Name != "subcode")
                {
                    continue;
                }
                int subCode;
                try
                {
                    subCode = util.Int32ParseHex(sub.GetAttribute("code"));
                }
                catch
                {
                    // Errors go through the base parser's SetLastError, so 0x122 becomes 0x900122.
                    // Returning null makes ParseCode fail without changing that code.
                    SetLastError(0x122);
                    return null;
                }
                // A repeated subcode within one code fails with 0x12E, which becomes 0x90012E.
                if (item.SubCodeTable.ContainsKey(subCode))
                {
                    SetLastError(0x12E);
                    return null;
                }
                // Subcode items come from the base factory, so they are plain CodeItem objects and
                // cannot hold further subcodes.
                item.SubCodeTable.Add(subCode, base.CreateCodeItem(subCode, sub));
            }
            return item;
        }
    }
}
