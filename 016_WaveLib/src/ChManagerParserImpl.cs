/*
 * Parses a channel manager element. Child analogch and digitalch elements become ChItem entries
 * keyed by their key attribute. drawitem or chdrawitem elements supply the draw defaults and
 * create the ChManager that GetParseSynsesisObject returns. The manager shares the parser's
 * channel table, so the order of channels and draw item does not change which channels it holds,
 * but each channel takes the draw defaults that exist when it is read.
 */
using System.Xml;
using MEXE02CommonLib;
using System.Collections;
using System;

namespace WaveLib
{
	/// <summary>
	/// ChManagerParserImpl の概要の説明です。
	/// </summary>
	public class ChManagerParserImpl : ParserImpl , IDocumentSetter
	{
        protected IDocument doc;
        protected ChManager chMan;

        // パラメータを設定するインスタンスの保持
        protected object drawDefInfo;

        // チャンネル情報
        protected Hashtable chItemTbl = new Hashtable();


        public ChManagerParserImpl()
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

            // A WaveParserUtil is needed because ParseDrawItem and ParseChDrawItem cast util to
            // it; a new one is created on each Parse call.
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
            // Analog channels get the signal type Param and digital ones IoParam; both go through
            // ParseCh.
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

            if (chName.Equals("") || keyName.Equals("") || samplingCycle.Equals("") || signalType.Equals(""))
            {
                SetLastError(290);
                return false;
            }

			// The channel element itself goes through the base parser before its item is built; a
			// failure there stops the channel without adding it.
			if (!base.Parse(element))
			{
				return false;
			}

            // samplingCycle sets the plot buffer length, so 1000 gives 1000 samples. Non-numeric
            // text throws FormatException, and a channel read before any draw item gets a null
            // drawInfo.
            ChItem chItem = new ChItem(chName, signalType, (DrawDefaultInfo)this.drawDefInfo , System.Convert.ToInt32(samplingCycle));
			if(!digital.Equals("") )
			{
				chItem.Digital = System.Convert.ToBoolean( digital );
			}


            // Checked after the item is built, so a duplicate key discards that item, sets code
            // 290 and keeps the first channel.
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
			// chdrawitem behaves exactly like drawitem: a fresh ChManager over the same table
			// replaces any earlier one.
			this.chMan = (ChManager)new ChManager((DrawDefaultInfo)drawDefInfo);
			chMan.ChItemTable = chItemTbl;

			return true;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 524288;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

	}
}
