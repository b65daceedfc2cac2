using System;
using System.Collections;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Base of the waveform item parsers: they parse the loadlogic element itself, whose drawitem
	/// children (row col strcount rowpos catchmargin [name]) give the item layouts.
	/// </summary>
	public abstract class WaveItemParserBaseImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected object item;

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			util = new WaveParserUtil(doc);
			if (!base.Parse(element))
			{
				return false;
			}
			return CreateItem(element);
		}

		/// <summary>
		/// Builds the item once every child element is parsed.
		/// </summary>
		protected abstract bool CreateItem(XmlElement element);

		public override object GetParseSynsesisObject()
		{
			return item;
		}

		protected bool ParseDrawInfo(XmlElement element, out DrawDefaultInfo drawInfo)
		{
			object o;
			drawInfo = null;
			if (!((WaveParserUtil)util).ParseDrawDefaultInfo(element, out o))
			{
				lastError = util.LastError;
				return false;
			}
			drawInfo = (DrawDefaultInfo)o;
			return true;
		}

		/// <summary>
		/// A drawitem with a name, kept in the table under that name.
		/// </summary>
		protected bool ParseNamedDrawInfo(XmlElement element, Hashtable table)
		{
			DrawDefaultInfo drawInfo;
			if (!ParseDrawInfo(element, out drawInfo))
			{
				return false;
			}
			if (drawInfo.Name == "")
			{
				SetLastError(290);
				return false;
			}
			table[drawInfo.Name] = drawInfo;
			return true;
		}

		protected abstract int ClassCode { get; }

		protected void SetLastError(int errorCode)
		{
			lastError = errorCode + 268435456 + ClassCode;
		}
	}

	/// <summary>
	/// keyname "TimerScale": attribute timescale (time per division) and one drawitem for the label.
	/// </summary>
	public class TimeScaleItemParserImpl : WaveItemParserBaseImpl
	{
		protected DrawDefaultInfo drawInfo;

		public TimeScaleItemParserImpl()
		{
			parseElementTable.Add("drawitem", new ParseElement(ParseDrawItem));
		}

		protected virtual bool ParseDrawItem(XmlElement element)
		{
			return ParseDrawInfo(element, out drawInfo);
		}

		protected override bool CreateItem(XmlElement element)
		{
			decimal timeScale;
			if (drawInfo == null || !decimal.TryParse(element.GetAttribute("timescale"), out timeScale))
			{
				SetLastError(290);
				return false;
			}
			item = new TimeScaleItem(drawInfo, timeScale);
			return true;
		}

		protected override int ClassCode
		{
			get { return 2031616; }
		}
	}

	/// <summary>
	/// keyname "TMeasureManager": drawitem name="T1" and name="T2" (rowpos = start division).
	/// </summary>
	public class TMeasureManagerParserImpl : WaveItemParserBaseImpl
	{
		protected Hashtable drawInfos = new Hashtable();

		public TMeasureManagerParserImpl()
		{
			parseElementTable.Add("drawitem", new ParseElement(ParseDrawItem));
		}

		protected virtual bool ParseDrawItem(XmlElement element)
		{
			return ParseNamedDrawInfo(element, drawInfos);
		}

		protected override bool CreateItem(XmlElement element)
		{
			if (!drawInfos.ContainsKey("T1") || !drawInfos.ContainsKey("T2"))
			{
				SetLastError(290);
				return false;
			}
			item = new TMeasureManagerImpl((DrawDefaultInfo)drawInfos["T1"], (DrawDefaultInfo)drawInfos["T2"]);
			return true;
		}

		protected override int ClassCode
		{
			get { return 2490368; }
		}
	}

	/// <summary>
	/// keyname "VMeasureManager": attribute ch (the measured channel), drawitem name="V1" and
	/// name="V2" (rowpos = start division).
	/// </summary>
	public class VMeasureManagerParserImpl : WaveItemParserBaseImpl
	{
		protected Hashtable drawInfos = new Hashtable();

		public VMeasureManagerParserImpl()
		{
			parseElementTable.Add("drawitem", new ParseElement(ParseDrawItem));
		}

		protected virtual bool ParseDrawItem(XmlElement element)
		{
			return ParseNamedDrawInfo(element, drawInfos);
		}

		protected override bool CreateItem(XmlElement element)
		{
			if (!drawInfos.ContainsKey("V1") || !drawInfos.ContainsKey("V2"))
			{
				SetLastError(290);
				return false;
			}
			item = new VMeasureManagerImpl(element.GetAttribute("ch"), (DrawDefaultInfo)drawInfos["V1"], (DrawDefaultInfo)drawInfos["V2"]);
			return true;
		}

		protected override int ClassCode
		{
			get { return 4456448; }
		}
	}

	/// <summary>
	/// keyname "TriggerManager": attributes triggerch (starting trigger channel) and mode (int); a
	/// drawitem for the label; positionitem (drawitem attributes, rowpos = start division); and per
	/// channel triggerch key name [level="false"] with drawitem attributes (rowpos = start level
	/// division). The keys are those of the ChManager channels.
	/// </summary>
	public class TriggerManagerParserImpl : WaveItemParserBaseImpl
	{
		protected DrawDefaultInfo drawInfo;
		protected TriggerPositionItem positionItem;
		protected Hashtable chItemTable = new Hashtable();

		public TriggerManagerParserImpl()
		{
			parseElementTable.Add("drawitem", new ParseElement(ParseDrawItem));
			parseElementTable.Add("positionitem", new ParseElement(ParsePositionItem));
			parseElementTable.Add("triggerch", new ParseElement(ParseTriggerCh));
		}

		protected virtual bool ParseDrawItem(XmlElement element)
		{
			return ParseDrawInfo(element, out drawInfo);
		}

		protected virtual bool ParsePositionItem(XmlElement element)
		{
			DrawDefaultInfo info;
			if (!ParseDrawInfo(element, out info))
			{
				return false;
			}
			positionItem = new TriggerPositionItem(info);
			return true;
		}

		protected virtual bool ParseTriggerCh(XmlElement element)
		{
			string key = element.GetAttribute("key");
			string name = element.GetAttribute("name");
			if (key == "" || name == "" || chItemTable.ContainsKey(key))
			{
				SetLastError(290);
				return false;
			}
			DrawDefaultInfo info;
			if (!ParseDrawInfo(element, out info))
			{
				return false;
			}
			chItemTable.Add(key, new TriggerChItem(name, element.GetAttribute("level") != "false", info));
			return true;
		}

		protected override bool CreateItem(XmlElement element)
		{
			int mode = 0;
			string szMode = element.GetAttribute("mode");
			if (drawInfo == null || positionItem == null || (szMode != "" && !int.TryParse(szMode, out mode)))
			{
				SetLastError(290);
				return false;
			}
			TriggerManager manager = new TriggerManager(drawInfo, positionItem);
			manager.ChItemTable = chItemTable;
			manager.TriggerChName = element.GetAttribute("triggerch");
			manager.ModeNo = mode;
			item = manager;
			return true;
		}

		protected override int ClassCode
		{
			get { return 3342336; }
		}
	}

	/// <summary>
	/// keyname "WaveCommon": attributes samplingtime (base period), samplingcycle (samples per
	/// channel) and timerate (base periods per time scale unit).
	/// </summary>
	public class WaveCommonItemParserImpl : WaveItemParserBaseImpl
	{
		protected override bool CreateItem(XmlElement element)
		{
			try
			{
				item = new WaveCommonItem(Convert.ToInt32(element.GetAttribute("samplingtime")),
					Convert.ToInt32(element.GetAttribute("samplingcycle")),
					Convert.ToDecimal(element.GetAttribute("timerate"), System.Globalization.CultureInfo.InvariantCulture));
			}
			catch
			{
				SetLastError(864);
				return false;
			}
			return true;
		}

		protected override int ClassCode
		{
			get { return 4784128; }
		}
	}
}
