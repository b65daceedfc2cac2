/*
 * Builds the logic objects behind the waveform's setting controls from XML elements. The shared
 * Parse checks the required attributes and reads the view data manager named by viewdata from the
 * document. Each subclass then creates its logic and names its registry key before the inherited
 * parse runs. Subclasses differ only in whether ch or items is required, which logic they build,
 * the key they return and the class code that keeps their error numbers distinct. The last two
 * parsers build channel unit labels on the draw parser base instead.
 */
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Base of the setting logic parsers: keyname and viewdata are required (and ch or items where
	/// a logic needs them); the logic gets the registry item of its key.
	/// </summary>
	public abstract class WaveCtrlLogicParserBaseImpl : CtrlViewLogicParserImpl
	{
		/// <summary>
		/// Order matters: vdataMan is read before CreateLogic because every override hands it to
		/// the logic it builds.
		/// </summary>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyName = element.GetAttribute("keyname");
			string viewData = element.GetAttribute("viewdata");
			// Any empty required attribute fails before anything is built; GetAttribute returns an
			// empty string for a missing attribute, so missing counts as empty.
			if (keyName.Equals("") || viewData.Equals("") || (NeedsCh && element.GetAttribute("ch").Equals(""))
				|| (NeedsItems && element.GetAttribute("items").Equals("")))
			{
				// The error number is 290 plus a fixed offset plus the class code, so for the
				// channel visibility parser it is 290 + 268435456 + 1376256 = 269812002.
				lastError = 290 + 268435456 + ClassCode;
				return false;
			}
			// The cast needs the named property to be a WaveViewDataManager; a property of another
			// type throws InvalidCastException.
			vdataMan = (WaveViewDataManager)doc.GetProperty(viewData);
			synthesisObject = CreateLogic(element);
			registryKey = GetRegistryKey(element);
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool NeedsCh
		{
			get { return false; }
		}

		protected virtual bool NeedsItems
		{
			get { return false; }
		}

		/// <summary>
		/// Splits on '|': "a|b|c" gives three entries, and an empty segment, as in "a||b", stays as
		/// an empty string.
		/// </summary>
		protected static string[] Items(XmlElement element)
		{
			return element.GetAttribute("items").Split('|');
		}

		protected abstract object CreateLogic(XmlElement element);

		protected abstract string GetRegistryKey(XmlElement element);

		protected abstract int ClassCode { get; }
	}

	public class ChVisibleCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsCh { get { return true; } }
		protected override object CreateLogic(XmlElement element) { return new ChVisibleCtrlViewLogicImpl(element.GetAttribute("ch"), vdataMan); }
		/// <summary>
		/// The key is built from ch, e.g. ch "CH1" gives "CH1Visible", so each channel keeps its
		/// own setting.
		/// </summary>
		protected override string GetRegistryKey(XmlElement element) { return element.GetAttribute("ch") + "Visible"; }
		protected override int ClassCode { get { return 1376256; } }
	}

	public class ChSignalCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsCh { get { return true; } }
		protected override object CreateLogic(XmlElement element) { return new ChSignalCtrlViewLogicImpl(element.GetAttribute("ch"), vdataMan); }
		protected override string GetRegistryKey(XmlElement element) { return element.GetAttribute("ch") + "Signal"; }
		protected override int ClassCode { get { return 1114112; } }
	}

	public class ChScaleCtrlViewLogic3ParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsCh { get { return true; } }
		protected override object CreateLogic(XmlElement element) { return new ChScaleCtrlViewLogic3Impl(element.GetAttribute("ch"), vdataMan); }
		protected override string GetRegistryKey(XmlElement element) { return element.GetAttribute("ch") + "Scale"; }
		protected override int ClassCode { get { return 9568256; } }
	}

	public class TriggerChCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		/// <summary>
		/// Neither ch nor items is checked; keyname and viewdata are enough, and the key is fixed.
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new TriggerChCtrlViewLogicImpl(vdataMan); }
		protected override string GetRegistryKey(XmlElement element) { return "TriggerCh"; }
		protected override int ClassCode { get { return 2752512; } }
	}

	public class TriggerEdgeCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsItems { get { return true; } }
		/// <summary>
		/// The logic gets the items exactly as split from the attribute, in the order written.
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new TriggerEdgeCtrlViewLogicImpl(vdataMan, Items(element)); }
		protected override string GetRegistryKey(XmlElement element) { return "TriggerEdge"; }
		protected override int ClassCode { get { return 3080192; } }
	}

	public class TriggerModeCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsItems { get { return true; } }
		protected override object CreateLogic(XmlElement element) { return new TriggerModeCtrlViewLogicImpl(vdataMan, Items(element)); }
		protected override string GetRegistryKey(XmlElement element) { return "TriggerMode"; }
		protected override int ClassCode { get { return 3473408; } }
	}

	public class TimeScaleCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsItems { get { return true; } }
		protected override object CreateLogic(XmlElement element) { return new TimeScaleCtrlViewLogicImpl(vdataMan, Items(element)); }
		protected override string GetRegistryKey(XmlElement element) { return "TimeScale"; }
		protected override int ClassCode { get { return 1769472; } }
	}

	public class TMeasureVisibleCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		/// <summary>
		/// Shares its logic class with the V parser below; only the true flag and the registry key
		/// differ.
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new MeasureVisibleCtrlViewLogicImpl(vdataMan, true); }
		protected override string GetRegistryKey(XmlElement element) { return "TMeasureVisible"; }
		protected override int ClassCode { get { return 2621440; } }
	}

	public class VMeasureVisibleCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override object CreateLogic(XmlElement element) { return new MeasureVisibleCtrlViewLogicImpl(vdataMan, false); }
		protected override string GetRegistryKey(XmlElement element) { return "VMeasureVisible"; }
		protected override int ClassCode { get { return 4587520; } }
	}

	/// <summary>
	/// Drag of a time cursor: attribute measure = "T1" or "T2".
	/// </summary>
	public class TMeasureCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		/// <summary>
		/// Anything but exactly "T2", including a missing attribute, means T1, so the logic and the
		/// key "T1Position" or "T2Position" always agree.
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new MeasureMoveCtrlViewLogicImpl(vdataMan, element.GetAttribute("measure") == "T2" ? "T2" : "T1"); }
		protected override string GetRegistryKey(XmlElement element) { return (element.GetAttribute("measure") == "T2" ? "T2" : "T1") + "Position"; }
		protected override int ClassCode { get { return 2162688; } }
	}

	/// <summary>
	/// Drag of a level cursor: attribute measure = "V1" or "V2".
	/// </summary>
	public class VMeasureCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		/// <summary>
		/// As for T: only exactly "V2" picks V2, else V1.
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new MeasureMoveCtrlViewLogicImpl(vdataMan, element.GetAttribute("measure") == "V2" ? "V2" : "V1"); }
		protected override string GetRegistryKey(XmlElement element) { return (element.GetAttribute("measure") == "V2" ? "V2" : "V1") + "Position"; }
		protected override int ClassCode { get { return 4128768; } }
	}

	/// <summary>
	/// Drag of the trigger channel's level mark.
	/// </summary>
	public class TriggerLevelCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		/// <summary>
		/// Uses the cursor move logic with an empty name; the key is fixed as "TriggerLevel".
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new MeasureMoveCtrlViewLogicImpl(vdataMan, ""); }
		protected override string GetRegistryKey(XmlElement element) { return "TriggerLevel"; }
		protected override int ClassCode { get { return 3211264; } }
	}

	/// <summary>
	/// Drag of the trigger position mark.
	/// </summary>
	public class TriggerPositionCtrlViewLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override object CreateLogic(XmlElement element) { return new TriggerPositionCtrlViewLogicImpl(vdataMan); }
		protected override string GetRegistryKey(XmlElement element) { return "TriggerPosition"; }
		protected override int ClassCode { get { return 3604480; } }
	}

	/// <summary>
	/// Up/down button of a channel: attribute direction = "up" or "down".
	/// </summary>
	public class ChPosDivUpDownButtonLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsCh { get { return true; } }
		/// <summary>
		/// Only the exact text "up" gives true; "Up", "down" or nothing all give false. Both
		/// buttons of a channel store under the same key, e.g. "CH1Position".
		/// </summary>
		protected override object CreateLogic(XmlElement element) { return new ChPosDivUpDownButtonLogicImpl(element.GetAttribute("ch"), element.GetAttribute("direction") == "up", vdataMan); }
		protected override string GetRegistryKey(XmlElement element) { return element.GetAttribute("ch") + "Position"; }
		protected override int ClassCode { get { return 9240576; } }
	}

	public class ChBaseLineValueLogicParserImpl : WaveCtrlLogicParserBaseImpl
	{
		protected override bool NeedsCh { get { return true; } }
		protected override object CreateLogic(XmlElement element) { return new ChBaseLineValueLogicImpl(element.GetAttribute("ch"), vdataMan); }
		protected override string GetRegistryKey(XmlElement element) { return element.GetAttribute("ch") + "BaseLine"; }
		protected override int ClassCode { get { return 8257536; } }
	}

	/// <summary>
	/// Unit label of a channel: keyname, viewdata and ch.
	/// </summary>
	public class ChSignalUnitCtrlViewLogicParserImpl : WaveDrawViewLogicParserBaseImpl
	{
		protected string chName;

		/// <summary>
		/// ch is checked and stored before the base parse because the base calls CreateLogic, which
		/// reads chName; a missing ch fails with this class's code before keyname and viewdata are
		/// checked.
		/// </summary>
		public override bool Parse(XmlElement element)
		{
			chName = element.GetAttribute("ch");
			if (chName.Equals(""))
			{
				lastError = 290 + 268435456 + ClassCode;
				return false;
			}
			return base.Parse(element);
		}

		/// <summary>
		/// False here; the level subclass overrides it, and the value goes straight to the label
		/// logic.
		/// </summary>
		protected virtual bool Level
		{
			get { return false; }
		}

		protected override object CreateLogic(WaveViewDataManager vdataMan, IColorManager colorManager)
		{
			return new ChSignalUnitCtrlViewLogicImpl(chName, Level, vdataMan);
		}

		protected override int ClassCode
		{
			get { return 1245184; }
		}
	}

	/// <summary>
	/// Level unit label of a channel.
	/// </summary>
	public class ChSignalUnitLevelCtrlViewLogicParserImpl : ChSignalUnitCtrlViewLogicParserImpl
	{
		protected override bool Level
		{
			get { return true; }
		}

		/// <summary>
		/// A distinct code keeps the level parser's error numbers apart from the plain unit
		/// parser's.
		/// </summary>
		protected override int ClassCode
		{
			get { return 9437184; }
		}
	}
}
