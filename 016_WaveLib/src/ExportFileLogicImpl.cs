/*
 * Writes a set of favorite groups to a new XML file and carries the file-type filter that selects
 * this writer. AddFilter stores a save-dialog filter and derives from it the extension that the
 * export dialog function compares with the chosen file's extension. ExportSaveFile then copies the
 * group element of each named model from the shared FavoriteManager under a new "userdataroot"
 * root.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using System.Collections;

using MEXE02CommonLib;

namespace WaveLib
{
    public class ExportFileLogicImpl : ILastError
    {
        protected int lastError = 0;
        protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

        protected string extension = "";
        protected string filter = "";

        public ExportFileLogicImpl()
        {
        }

        public void AddFilter(string filter)
        {
            this.filter = filter;

            // The extension is everything after the last '*', so "XML|*.xml" gives ".xml"; a
            // filter without '*' gives LastIndexOf -1, so Remove(0, 0) leaves the whole filter as
            // the extension.
            int lastInd = filter.LastIndexOf("*");
            this.extension = filter.Remove(0, lastInd + 1);
        }

        public virtual string Filter
        {
            get { return filter; }
        }

        public virtual string Extension
        {
            get { return extension; }
        }

        public virtual bool ExportSaveFile(string fileName, ArrayList modelList)
        {
            lastError = 0;

            XmlDocument favFileDoc = new XmlDocument();
            XmlDeclaration dec = favFileDoc.CreateXmlDeclaration("1.0", "utf-8",null);
            XmlElement rootEle = favFileDoc.CreateElement("userdataroot");

            favFileDoc.AppendChild(rootEle);
            favFileDoc.InsertBefore(dec, rootEle);

            // Models whose group element comes back null are skipped, so the file can end up with
            // an empty root.
            foreach (string modelName in modelList)
            {
                XmlElement grpEle = favMan.GetGroupXmlElement(modelName, true);
                if (grpEle != null)
                {
                    // An element from the favorites document cannot be appended to another
                    // XmlDocument directly, so CopyElement rebuilds each one inside favFileDoc.
                    favFileDoc.DocumentElement.AppendChild(CopyElement(favFileDoc, grpEle));
                }
            }

            try
            {
                // Only XmlException is turned into 4852; other exceptions from Save, such as file
                // access errors, reach the caller.
                favFileDoc.Save(fileName);
            }
            catch (XmlException)
            {
                SetLastError(4852);
                return false;
            }
            return true;
        }

        protected virtual XmlElement CopyElement(XmlDocument xmlDoc, XmlElement sourceElement)
        {
            // Recursive deep copy that creates every node in xmlDoc; attributes are copied by name
            // and value.
            XmlElement newElement = xmlDoc.CreateElement(sourceElement.Name);

            foreach (XmlAttribute atr in sourceElement.Attributes)
            {
                newElement.SetAttribute(atr.Name, atr.Value);
            }

            if (sourceElement.HasChildNodes)
            {
                // Only element children are copied; other node kinds such as comments are skipped.
                foreach (XmlNode childNode in sourceElement.ChildNodes)
                {
                    // Text nodes are not XmlElement either, so element text is not carried into
                    // the copy.
                    XmlElement childEle = childNode as XmlElement;
                    if (childEle != null)
                    {
                        newElement.AppendChild(CopyElement(xmlDoc, childEle));
                    }
                }
            }

            return newElement;
        }

        #region ILastError メンバ

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example 4852 becomes 4852 + 268435456 + 14352384 = 282792692.
            return errorCode + 268435456 + 14352384;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
