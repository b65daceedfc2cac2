/*
 * Builds a ChManager from XML in the same layout as ChManagerParserImpl but creates ChItem2
 * channels. The constructor routes analogch, digitalch, drawitem and chdrawitem child elements to
 * handlers. The draw item handlers create the ChManager with the parsed draw defaults and give it
 * the parser's own channel table, so channels added before or after still end up in it. Channels
 * take the draw defaults current when they are parsed, so a draw item must precede them.
 */
using System.Xml;
using MEXE02CommonLib;
using System.Collections;

namespace WaveLib
{
    /// <summary>
    /// ChManager2ParserImpl の概要の説明です。
	/// xmlの記述仕様は同じです。
    /// </summary>
    public class ChManager2ParserImpl : ParserImpl , IDocumentSetter
    {
        protected IDocument doc;
        protected ChManager chMan;

        // パラメータを設定するインスタンスの保持
        protected object drawDefInfo;

        // チャンネル情報
        protected Hashtable chItemTbl = new Hashtable();


        public ChManager2ParserImpl()
        {
            parseElementTable.Add("analogch", new ParseElement(this.ParseAnalogCh));
            parseElementTable.Add("digitalch", new ParseElement(this.ParseDigitalCh));
            parseElementTable.Add("drawitem", new ParseElement(this.ParseDrawItem));
			parseElementTable.Add("chdrawitem", new ParseElement(this.ParseChDrawItem));
        }

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // The handlers cast util to WaveParserUtil, so it must be this type before base.Parse
            // dispatches child elements.
            util = new WaveParserUtil((IDocument)doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return chMan;
        }

        /// <summary>
        /// アナログ信号チャンネルを解析する
        /// </summary>
        /// <returns>アナログ信号チャンネルの正否</returns>
        protected virtual bool ParseAnalogCh(XmlElement element)
        {
            return ParseCh(element, "Param");
        }

        /// <summary>
        /// デジタル信号チャンネルを解析する
        /// </summary>
        /// <returns>デジタル信号チャンネルの正否</returns>
        protected virtual bool ParseDigitalCh(XmlElement element)
        {
            return ParseCh(element, "IoParam");
        }

        /// <summary>
        /// チャンネルを解析する
        /// </summary>
        /// <returns>チャンネルの正否</returns>
        protected virtual bool ParseCh(XmlElement element, string signalType)
        {
            string chName = element.GetAttribute("name");
            string keyName = element.GetAttribute("key");
            string samplingCycle = element.GetAttribute("samplingCycle");
            string digital = element.GetAttribute("digital");

            // name, key and samplingCycle are required; signalType comes from the two callers and
            // is never empty.
            if (chName.Equals("") || keyName.Equals("") || samplingCycle.Equals("") || signalType.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			if (!base.Parse(element))
			{
				return false;
			}

            // Convert.ToInt32 throws FormatException for a non-numeric samplingCycle. If no draw
            // item has been parsed yet, drawInfo is null here, and ChItem.InitializeData later
            // throws NullReferenceException.
            ChItem chItem = new ChItem2(chName, signalType, (DrawDefaultInfo)this.drawDefInfo, System.Convert.ToInt32(samplingCycle));
			if(!digital.Equals("") )
			{
				// Accepts true or false in any letter case; other text throws FormatException.
				chItem.Digital = System.Convert.ToBoolean( digital );
			}


            // Keys must be unique: a duplicate key discards the new item, keeps the first entry,
            // and fails with code 290.
            if (this.chItemTbl.ContainsKey(keyName) == true)
            {
                SetLastError(290);
                return false;
            }
            this.chItemTbl.Add(keyName, chItem);

            return true;
        }

        protected virtual bool ParseDrawItem(XmlElement element)
        {
            if (!((WaveParserUtil)util).ParseDrawDefaultInfo(element, out drawDefInfo))
            {
                lastError = util.LastError;
				return false;
            }
            // Each draw item replaces chMan with a new manager over the same table, so the last
            // one wins. Channels already parsed keep the defaults they were built with.
            this.chMan = (ChManager)new ChManager((DrawDefaultInfo)drawDefInfo);
            chMan.ChItemTable = chItemTbl;

            return true;
        }


		protected virtual bool ParseChDrawItem(XmlElement element)
		{
			if (!((WaveParserUtil)util).ParseDrawDefaultInfo(element, out drawDefInfo))
			{
				lastError = util.LastError;
				return false;
			}
			this.chMan = (ChManager)new ChManager((DrawDefaultInfo)drawDefInfo);
			chMan.ChItemTable = chItemTbl;

			return true;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 5963776;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

	}
}
