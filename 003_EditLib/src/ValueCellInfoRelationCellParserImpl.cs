/*
 * Parses a relation value cell definition. Each Parse creates a new ValueCellInfoRelationCellImpl,
 * gives it the document's default tooltip wrapper when one is present, and lets the base parser
 * fill it from the XML element.
 */
namespace EditLib
{
	using System.Windows.Forms;

	using AxMSFlexGridLib;
	using MEXE02CommonLib;

	// ================================================================
	// ================================================================
	public class ValueCellInfoRelationCellParserImpl : CellInfoParserBaseImpl
	{
		protected ValueCellInfoRelationCellImpl valueCellInfoRel;

		public ValueCellInfoRelationCellParserImpl()
		{
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			this.lastError = 0;
			// ValueCellInfoRelationCell を作る。
			this.valueCellInfoRel = new ValueCellInfoRelationCellImpl( this.viewManagerName, this.editDataMan, this.rowCon );

			TextAutoWrapper wrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
			if (wrapper != null)
			{
				this.valueCellInfoRel.SetTextAutoWrapper(wrapper);
			}

			this.util = new ParserUtil( this.doc );

			return base.Parse( element );
		}

		/// <summary>
		/// Returns the cell built by the latest Parse, or null before the first call.
		/// </summary>
		public override object GetParseSynsesisObject()
		{
			return valueCellInfoRel;
		}

		/// <summary>
		/// Adds the library and class codes to the given code.
		/// </summary>
		private int GetLastError( int errorCode )
		{
			return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFORELATIONCELLPARSERIMPL;
		}
		private void SetLastError( int errorCode )
		{
			this.lastError = this.GetLastError( errorCode );
		}
	}
}
