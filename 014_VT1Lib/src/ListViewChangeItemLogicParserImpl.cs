/*
 * Builds a ListViewChangeItemLogicImpl on the InputSupportDataManager named by the dataman
 * attribute and returns it as the synthesis object. Two child handlers set up that object.
 * inoutctl sets the output control name and the series input control name, and format passes a
 * text format. Parse creates the object before calling base.Parse, so the handlers have something
 * to write to. SetDocument must run first, since Parse reads doc.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// リストチェンジアイテムロジックのパースを代行するクラスの実装です.
	/// </summary>
	public class ListViewChangeItemLogicParserImpl
			: Parser2Impl
			, IDocumentSetter
	{
		/// <summary>
		/// ドキュメントです.
		/// </summary>
		protected IDocument doc;
		
		/// <summary>
		/// コンストラクタです.
		/// </summary>
		public ListViewChangeItemLogicParserImpl()
		{
			// Each handler casts synthesisObject to ListViewChangeItemLogicImpl, so they depend on
			// Parse having set it.
			parseElementTable.Add( "inoutctl", new ParseElement( ParseInOutControl ) );
			parseElementTable.Add( "format", new ParseElement( ParseFormat ) );
		}

		/// <summary>
		/// ドキュメントを設定します.
		/// </summary>
		/// <param name="doc">IDocument</param>
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// ファンクション構築処理です.
		/// </summary>
		/// <param name="element">ロジックのタグにあたるエレメント<br>
		///   ・属性名「keyname」および「dataman」に値を設定する</param>
		/// <returns>true：成功、 false：失敗</returns>
		public override bool Parse( XmlElement element )
		{
			lastError = 0;

			// ドキュメントビルダを呼び出すための属性名を取得します.
			string keyname = element.GetAttribute( "keyname" );
			string dataMan = element.GetAttribute( "dataman" );
			if( keyname.Equals("") || dataMan.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			InputSupportDataManager cd = (InputSupportDataManager) doc.GetProperty( dataMan );

			// The logic object exists before the system check, so GetParseSynsesisObject returns
			// it even if Parse then fails.
			synthesisObject = new ListViewChangeItemLogicImpl( cd );

				SystemItem system = doc.GetSystem();
				// Without a system item the parse stops with false, and lastError stays 0 from the
				// reset above.
				if (system == null)
				{
					return false;
				}

			// ドキュメントビルダの構築です.
			util = new ParserUtil( doc );

			return base.Parse( element );
		}

		/// <summary>
		/// 作成したシンセシスオブジェクトを返します.
		/// </summary>
		/// <returns>シンセシスオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// InOutControlタグの解析を行います.<br>
		/// 入力部品の名称をセットします.
		/// </summary>
		/// <param name="element">InOutControlタグにあたるエレメント<br>
		///   ・属性名「inctl」および「outctl」に値を設定する</param>
		/// <returns>true：成功、 false：失敗</returns>
		protected virtual bool ParseInOutControl( XmlElement element )
		{
			string inputxml = element.GetAttribute( "inctl" );
			string outputxml = element.GetAttribute( "outctl" );

			// Both names are required, and either one empty gives code 290 before anything is set.
			if( outputxml.Equals("") || inputxml.Equals("") )
			{
				SetLastError(290);
				return false;
			}
			((ListViewChangeItemLogicImpl)synthesisObject).OutControlName = outputxml;
			((ListViewChangeItemLogicImpl)synthesisObject).SeriesInputControlName = inputxml;
			return true;
		}

		/// <summary>
		/// Formatタグの解析を行います.<br>
		/// 表示形式をセットします.
		/// </summary>
		/// <param name="element">Formatタグにあたるエレメント<br>
		///   ・属性名「text」に値を設定する</param>
		/// <returns>true：成功、 false：失敗</returns>
		protected virtual bool ParseFormat( XmlElement element )
		{
			string text = element.GetAttribute( "text" );
			// An empty text attribute is rejected with code 290. Otherwise the text goes to
			// SetTextFormatItem unchanged.
			if( text.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			((ListViewChangeItemLogicImpl)synthesisObject).SetTextFormatItem( text );
			return true;
		}
		private int GetLastError( int errorCode)
		{
			// For 290 this gives 0x1AF90122.
			return ( errorCode + 0x18000000 + 0x02F90000 );
		}

		private void SetLastError( int errorCode)
		{
			lastError = GetLastError( errorCode);
		}
	}
}
