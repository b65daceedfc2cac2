/*
 * Builds the logic objects that draw the time scale, the measure cursors and the trigger marks
 * from XML elements. The document must be set first through SetDocument, since Parse reads the
 * view data manager from it. Each subclass then only picks the logic to create and the class code
 * for its error number.
 */
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Base of the draw logic parsers that need only keyname and viewdata (the view data manager's
	/// document property).
	/// </summary>
	public abstract class WaveDrawViewLogicParserBaseImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected object drawLogic;

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyName = element.GetAttribute("keyname");
			string viewDataName = element.GetAttribute("viewdata");
			if (keyName.Equals("") || viewDataName.Equals(""))
			{
				// A missing keyname or viewdata yields 290 plus a fixed offset plus the class
				// code, e.g. 290 + 268435456 + 1900544 = 270336290 for the time scale parser.
				lastError = 290 + 268435456 + ClassCode;
				return false;
			}
			// Every logic gets the one color manager instance from GetInstance, together with the
			// view data manager named by viewdata.
			drawLogic = CreateLogic((WaveViewDataManager)doc.GetProperty(viewDataName), ColorManager.GetInstance());
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		protected abstract object CreateLogic(WaveViewDataManager vdataMan, IColorManager colorManager);

		protected abstract int ClassCode { get; }

		public override object GetParseSynsesisObject()
		{
			return drawLogic;
		}
	}

	public class TimeScaleDrawViewLogicParserImpl : WaveDrawViewLogicParserBaseImpl
	{
		protected override object CreateLogic(WaveViewDataManager vdataMan, IColorManager colorManager)
		{
			return new TimeScaleDrawViewLogicImpl(vdataMan, colorManager);
		}

		protected override int ClassCode
		{
			get { return 1900544; }
		}
	}

	public class TMeasureDrawViewLogicParserImpl : WaveDrawViewLogicParserBaseImpl
	{
		protected override object CreateLogic(WaveViewDataManager vdataMan, IColorManager colorManager)
		{
			return new TMeasureDrawViewLogicImpl(vdataMan, colorManager);
		}

		protected override int ClassCode
		{
			get { return 2293760; }
		}
	}

	public class VMeasureDrawViewLogicParserImpl : WaveDrawViewLogicParserBaseImpl
	{
		protected override object CreateLogic(WaveViewDataManager vdataMan, IColorManager colorManager)
		{
			return new VMeasureDrawViewLogicImpl(vdataMan, colorManager);
		}

		protected override int ClassCode
		{
			get { return 4259840; }
		}
	}

	public class TriggerDrawViewLogicParserImpl : WaveDrawViewLogicParserBaseImpl
	{
		protected override object CreateLogic(WaveViewDataManager vdataMan, IColorManager colorManager)
		{
			return new TriggerDrawViewLogicImpl(vdataMan, colorManager);
		}

		protected override int ClassCode
		{
			get { return 2949120; }
		}
	}
}
