/*
 * Builds a ListViewAddItemLogicImpl on the InputSupportDataManager named by the dataman attribute
 * and returns it as the synthesis object. The only child handler, inctl, sets the logic's series
 * and group names. That handler works on synthesisObject, so Parse must create the object before
 * base.Parse reaches the child.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// リストの行追加ロジックのパースを代行するクラスの実装です.
	/// </summary>
	public class ListViewAddItemLogicParserImpl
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
		public ListViewAddItemLogicParserImpl()
		{
			parseElementTable.Add( "inctl", new ParseElement( ParseInControl ) );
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
		/// ロジックの構築処理を行います.
		/// </summary>
		/// <param name="element">ロジックのタグにあたるエレメント<br>
		///   ・属性名「keyname」および「dataman」に値を設定する</param>
		/// <returns>true：成功、 false：失敗</returns>
		public override bool Parse( XmlElement element )
		{
			lastError = 0;

			// ドキュメントビルダを呼び出すための属性名を取得します.
			string keyname = element.GetAttribute( "keyname" );
			// データマネージャの属性を取得します.
			string dataMan = element.GetAttribute( "dataman" );
			// keyname is only checked for presence here, while dataman is the document key of the
			// data manager. Either one empty gives code 290.
			if( keyname.Equals("") || dataMan.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			InputSupportDataManager cd
					= (InputSupportDataManager) doc.GetProperty( dataMan );
			// The logic object is created before the system check, so GetParseSynsesisObject
			// returns it even if Parse then returns false.
			synthesisObject = new ListViewAddItemLogicImpl( cd );

				SystemItem system = doc.GetSystem();
				// Without a system item the parse ends with false, and lastError is still 0 from
				// the reset above.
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
		/// InControlタグを解析し、操作対象と判定条件をセットします.
		/// </summary>
		/// <param name="element">InControlタグにあたるエレメント<br>
		///   ・属性名「series」および「groupname」を取り出す</param>
		/// <returns>true：成功、 false：失敗</returns>
		protected virtual bool ParseInControl( XmlElement element )
		{
			string series = element.GetAttribute( "series" );
			string group = element.GetAttribute( "groupname" );
			// Both attributes must be given. Otherwise the result is code 290 and the logic keeps
			// its previous names.
			if( series.Equals("") || group.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			((ListViewAddItemLogicImpl)synthesisObject).SeriesName = series;
			((ListViewAddItemLogicImpl)synthesisObject).GroupName = group;
			return true;
		}
		private int GetLastError( int errorCode)
		{
			// For 290 this gives 0x1AF50122.
			return ( errorCode + 0x18000000 + 0x02F50000 );
		}

		private void SetLastError( int errorCode)
		{
			lastError = GetLastError( errorCode);
		}
	}
}
