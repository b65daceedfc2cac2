/*
 * Gives a wave data manager one signal-type table per numbered mode and lets XML definitions fill
 * and select those tables. The parser creates an ExWaveDataManagerImpl and registers it under the
 * element's keyname, and the base parser then handles the children. A moderesource child adds a
 * new mode, which makes that mode's empty table current, and then parses a separate definition
 * file. A modedef child switches the inherited signalTypeTable back to a mode added earlier. A
 * modedef must therefore follow the moderesource for its mode.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class ExWaveDataManagerImpl : WaveDataManagerImpl, IModeChangeManager
    {
        /// <summary>ブロック対応型テーブル</summary>
        protected Hashtable modeSignalTypeTable = new Hashtable();

        public ExWaveDataManagerImpl(IDocument doc)
            : base(doc)
        { }

        /// <summary>ブロックを追加する</summary>
        public virtual bool AddMode(int mode)
        {
            lastError = 0;
            // ブロックがすでに存在していないかどうか調べる
            if (modeSignalTypeTable.ContainsKey(mode))
            {
                SetLastError(5395);
                return false;
            }

            modeSignalTypeTable.Add(mode, new Hashtable());
            // Adding a mode also selects it, so the definition parsed right after AddMode is
            // handled while the new table is current.
            signalTypeTable = (Hashtable)modeSignalTypeTable[mode];

            return true;
        }

        /// <summary>ブロックを切り替える</summary>
        public virtual bool ChangeMode(int mode)
        {
            lastError = 0;
            // ブロックが登録されているか調べる
            if (!modeSignalTypeTable.ContainsKey(mode))
            {
                SetLastError(5396);
                return false;
            }

            signalTypeTable = (Hashtable)modeSignalTypeTable[mode];

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x520000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }

    public class ExWaveDataManagerParserImpl : WaveDataManagerParserBaseImpl
    {
        public ExWaveDataManagerParserImpl()
        {
            // Maps the child element names moderesource and modedef to the handlers below.
            parseElementTable.Add("moderesource", new ParseElement(ParseModeResource));
            parseElementTable.Add("modedef", new ParseElement(ParseModedef));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // Both root names wavedata and dataman are accepted. Any other name fails with 289,
            // giving 0x18530121, before anything is created.
            if (element.Name != "wavedata" && element.Name != "dataman")
            {
                SetLastError(289);
                return false;
            }

            // Keyname の読み込み
            string keyName = element.GetAttribute("keyname");
            // GetAttribute returns an empty string for a missing attribute, so this test catches
            // both an absent keyname and a blank one.
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // オブジェクト生成
            synthesisObject = new ExWaveDataManagerImpl(gm);

            // ゼネラルマネージャに登録
            bool flag = gm.SetProperty(keyName, synthesisObject);
            // The manager is registered before any child is parsed. If SetProperty fails, its
            // LastError is copied and no child is read.
            if (flag == false) { lastError = gm.LastError; return flag; }

            util = new VT1ParserUtil(gm);

            flag = base.Parse(element);

            return flag;
        }

        public override Object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #region "パースevent

        protected virtual bool ParseModeResource(XmlElement element)
        {
            bool flag = true;
            // mode
            string mode = element.GetAttribute("mode");
            if (mode.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            try
            {
                // Convert.ToInt32 throws on non-numeric text such as "a1", and the outer catch
                // reports that as 864.
                int wkmode = System.Convert.ToInt32(mode);

                // The mode is added and selected before its file is loaded. A later failure in
                // this handler does not remove it, so a repeated moderesource for the same mode
                // fails as a duplicate.
                flag = ((ExWaveDataManagerImpl)synthesisObject).AddMode(wkmode);
                if (!flag)
                {
                    lastError = ((ExWaveDataManagerImpl)synthesisObject).LastError;
                    return false;
                }

                // The file attribute is joined to xmlRootPath with a backslash: root C:\defs and
                // file a.xml give C:\defs\a.xml.
                string xmlname = xmlRootPath + "\\" + element.GetAttribute("file");

                XmlDocument xml = new XmlDocument();
                // With no resolver, external resources referenced by the file, such as a DTD, are
                // not fetched during Load.
                xml.XmlResolver = null;

                try
                {
                    xml.Load(xmlname);  // xmlファイル読み込み
                }
                catch
                {
                    // Every load error is reported as 288, whether the file is missing or the XML
                    // is malformed.
                    SetLastError(288);
                    return false;
                }

                // 定義ファイル内のルート
                XmlElement xmlDeclaration = xml.DocumentElement;

                // 定義ファイル内のルートを検索して、処理
                if (xmlDeclaration.LocalName != "wavedataeditdatares")
                {
                    SetLastError(289);
                    return false;
                }
                flag = base.Parse(xmlDeclaration);
            }
            catch
            {
                // Catches anything thrown outside the inner load, including a failed conversion or
                // a throwing base parse, and reports it as 864 (0x18530360).
                SetLastError(864);
                flag = false;
            }

            return flag;
        }

        protected virtual bool ParseModedef(XmlElement element)
        {
            // mode
            string mode = element.GetAttribute("mode");
            if (mode.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            int wkmode;
            // TryParse reports non-numeric text as 864 without throwing.
            if (!int.TryParse(mode, out wkmode))
            {
                SetLastError(864);
                return false;
            }

            // Selecting a mode that no earlier moderesource added fails, and the manager's own
            // code from the 0x520000 range is passed up.
            if (!((ExWaveDataManagerImpl)synthesisObject).ChangeMode(wkmode))
            {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Uses the same offset scheme as the manager but with 0x530000: 290 (0x122) becomes
        /// 0x18530122.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x530000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
