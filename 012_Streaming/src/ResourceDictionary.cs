/*
 * Maps key names to XML elements, which are registered once and then looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace Streaming
{
    /// <summary>
    /// リソースディクショナリ
    /// </summary>
    public class ResourceDictionary
    {
        Dictionary<string,XmlElement> table = new Dictionary<string, XmlElement>();

        /// <summary>
        /// リソースを登録する
        /// </summary>
        public void AddResource(string keyname, XmlElement element)
        {
            // Dictionary.Add throws ArgumentException for a key that is already registered, so
            // each name can be added only once.
            table.Add(keyname, element);
        }

        public XmlElement GetResource(string keyname)
        {
            if (table.ContainsKey(keyname))
            {
                return table[keyname];
            }
            // A missing key throws a general Exception whose message ends with that key.
            throw new Exception("そのキーはありません:" + keyname);
        }
    }
}
