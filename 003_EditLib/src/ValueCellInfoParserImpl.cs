/*
 * Parses a value cell definition. Each Parse call creates a new ValueCellInfo, attaches the
 * document's default tooltip wrapper if one exists, and lets the base parser fill the cell from
 * the XML element. GetParseSynsesisObject then returns that cell.
 */
namespace EditLib
{
	using System.Xml;

	using MEXE02CommonLib;

	// ================================================================
	// ================================================================
	public class ValueCellInfoParserImpl : CellInfoParserBaseImpl
	{
		protected ValueCellInfo valueCellInfo;

		public ValueCellInfoParserImpl()
		{
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			this.lastError = 0;
			this.valueCellInfo = new ValueCellInfo( this.viewManagerName, this.editDataMan, this.rowCon );

			TextAutoWrapper wrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
			if (wrapper != null)
			{
				this.valueCellInfo.SetTextAutoWrapper(wrapper);
			}

			this.util = new ParserUtil( this.doc );

			return base.Parse( element );
		}

		public override object GetParseSynsesisObject()
		{
			return this.valueCellInfo;
		}

		/// <summary>
		/// Composite error code: the given code plus the library and class codes.
		/// </summary>
		private int GetLastError( int errorCode )
		{
			return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.VALUECELLINFOPARSERIMPL;
		}
		private void SetLastError( int errorCode )
		{
			this.lastError = this.GetLastError( errorCode );
		}
	}
}
