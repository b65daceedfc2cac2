/*
 * Builds an InputSupportViewManagerImpl from a view element. Parse checks the tag and keyname,
 * then passes the element to the base parser with the child handlers keyed in the constructor. A
 * tabpage element opens a named tab, and the loadparts elements inside it collect that tab's
 * controls. createviewman creates the manager, registers it in the document and hands it the tab
 * order and the per-tab control tables, and viewwaitparam passes four wait values to it. The tab
 * list, the tab-to-controls table and the current tab's table are fields shared between these
 * handlers, so the order of the tags in the XML matters.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 入力サポート画面の構築処理を代行するインスタンスを作成するためのスーパークラスです.
	/// </summary>
	public class InputSupportViewManagerParserImpl
			: Parser2Impl
			, IDocumentSetter
	{
		/// <summary>
		/// 操作環境コース(docにセットされる)です.
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// 正常系の処理結果を表現する、入力サポート画面マネージャです.
		/// </summary>
		protected InputSupportViewManagerImpl viewMan;

		/// <summary>
		/// 部品ステータスリストです.
		/// </summary>
		protected Hashtable ctrlTabInnerList;

		/// <summary>
		/// viewタグのkeyname属性です.
		/// </summary>
		protected string keyname = "";

		/// <summary>
		/// 画面切り替え用部品ステータスリストです.
		/// </summary>
		protected Hashtable tabChildCtrlTable = new Hashtable();

		/// <summary>
		/// 画面切り替え用タブの並びです.
		/// </summary>
		protected ArrayList tabPageList = new ArrayList();

		/// <summary>
		/// コンストラクタです.
		/// </summary>
		public InputSupportViewManagerParserImpl()
		{
			// loadparts writes into the table opened by the latest tabpage, and viewwaitparam
			// calls viewMan. If either tag comes before the element it depends on, the null field
			// throws inside the handler's try, and the result is code 290.
			parseElementTable.Add( "createviewman", new ParseElement( ParseCreateViewMan ) );
			parseElementTable.Add( "viewwaitparam", new ParseElement( ParseViewWaitParam ) );
			parseElementTable.Add( "tabpage", new ParseElement( ParseTabPage ) );
			parseElementTable.Add( "loadparts", new ParseElement( ParseLoadParts ) );
		}

		/// <summary>
		/// ドキュメントを設定します.
		/// </summary>
		/// <param name="doc">IDocument</param>
		public void SetDocument( IDocument doc )
		{
			this.doc = doc;
			// doc must be set before Parse, which passes it to ParserUtil and later registers the
			// manager in it.
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// 操作入力タイプのビューの構築を行います.
		/// </summary>
		/// <param name="element">入力サポートタグにあたるエレメント</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Xml.XmlException">記述方法が間違っていて、エレメントが取れなかった</exception>
		/// <exception cref="System.NullReferenceException">データマネージャがなかった</exception> 
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		public override bool Parse( XmlElement element )
		{
			// lastError is reset so that a code from an earlier parse does not linger.
			lastError = 0;

			if( ! element.Name.Equals("view") )
			{
				SetLastError(289);
				return false;
			}

			keyname = element.GetAttribute( "keyname" );
			// A missing keyname reports 289, the same code as a wrong tag name.
			if( keyname.Equals("") )
			{
				SetLastError(289);
				return false;
			}

			// util is created before the children are parsed because ParseCreateViewMan relies on
			// it.
			util = new ParserUtil(doc);
			return base.Parse( element );
		}

		/// <summary>
		/// 作成したシンセシスオブジェクトを返します.
		/// </summary>
		/// <returns>シンセシスオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return viewMan;
		}

		/// <summary>
		/// createviewmanタグを解析します.
		/// </summary>
		/// <param name="element">createviewmanタグにあたるエレメント</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseCreateViewMan( XmlElement element )
		{
			IViewManager baseViewParam = null;

			object objResManager = null;
			object objVDataMan = null;
			object objDataMan = null;
		
			// 他のviewパーサと同様の手続きを行います.
			bool ret = util.GetViewObj( element, out baseViewParam,
					out objResManager, out objVDataMan, out objDataMan );
			// GetViewObj fills the base parameters and the resource, view data and data manager
			// objects. On failure its own error code is kept.
			if( ! ret )
			{
				lastError = util.LastError;
				return false;
			}

			// Each out object is cast to the type the manager expects. An object of another type
			// throws InvalidCastException here, while null passes through.
			viewMan = new InputSupportViewManagerImpl(
					keyname, (ResourceManager)objResManager,
					(InputSupportViewDataManager)objVDataMan, (InputSupportDataManager)objDataMan );
			// 初めて作成したので、ドキュメントをセットして、ドキュメントに登録します.
			viewMan.SetDocument( doc );
			// The manager is registered under the view's keyname before the tab data is attached.
			// If the document refuses it, the document's own error code is returned.
			ret = doc.SetProperty( keyname, viewMan );
			if( ! ret )
			{
				lastError = doc.LastError;
				return ret;
			}

			// 以下は特有処理.
			ret = viewMan.SetTabPageList( tabPageList )
					& viewMan.SetTabChildTable( tabChildCtrlTable );
			// The & joining the two setters does not short-circuit, so SetTabChildTable runs even
			// if SetTabPageList returned false.
			if( ! ret )
			{
				lastError = viewMan.LastError;
				return false;
			}

			return true;
		}

		/// <summary>
		/// viewwaitparamタグを解析します.
		/// </summary>
		/// <param name="element">viewwaitparamタグにあたるエレメント<br>
		/// 属性値の全て指定してあるかをチェックする</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseViewWaitParam( XmlElement element )
		{
			string cycleAttribute = element.GetAttribute( "cycle" );
			string countAttribute = element.GetAttribute( "cnt" );
			string marginAttribute = element.GetAttribute( "margin" );
			string maxCountAttribute = element.GetAttribute( "maxcnt" );
			// All four attributes are required, and any empty one gives code 290 before any number
			// is parsed.
			if( cycleAttribute.Equals("") || countAttribute.Equals("") || maxCountAttribute.Equals("") ||  marginAttribute.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			try
			{
				// int.Parse throws on text such as 1.5, and viewMan is null if createviewman has
				// not run yet. The catch turns both cases into code 290.
				int cycle = int.Parse(cycleAttribute);
				int count = int.Parse(countAttribute);
				int margin = int.Parse(marginAttribute);
				int maxCount = int.Parse(maxCountAttribute);

				// The result of SetViewWaitParameter is returned directly, and no error code is
				// set here when it is false.
				return viewMan.SetViewWaitParameter( cycle, count, margin, maxCount );
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		/// <summary>
		/// TabPageタグを解析します.
		/// </summary>
		/// <param name="element">TabPageタグにあたるエレメント</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseTabPage( XmlElement element )
		{
			string tabName = element.GetAttribute("tabname");

			if( tabName.Equals("") )
			{
				SetLastError(290);
				return false;
			}

			// For a tabname already seen, no table is added. ctrlTabInnerList then stays on the
			// table of the most recently added tab, so that tab receives the loadparts entries.
			if( ! tabChildCtrlTable.ContainsKey( tabName ) )
			{
				ctrlTabInnerList = new Hashtable();
				tabChildCtrlTable.Add( tabName, ctrlTabInnerList );
				// tabPageList keeps the tabs in the order they were first seen, which the
				// Hashtable alone does not keep.
				tabPageList.Add( tabName );
			}
			// The tabpage element's own children, such as loadparts, are parsed next using the
			// table chosen above.
			return base.Parse( element );
		}

		/// <summary>
		/// LoadPartsタグを解析します.
		/// </summary>
		/// <param name="element">LoadPartsタグにあたるエレメント</param>
		/// <returns>true：成功、 false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		protected virtual bool ParseLoadParts( XmlElement element )
		{
			try
			{
                string locationX = element.GetAttribute("posx");
                string locationY = element.GetAttribute("posy");

                // posx and posy are both required, and either one missing gives code 290.
                if (locationX.Equals("") || locationY.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                string assemblyName = element.GetAttribute("partsassembly");
                string className = element.GetAttribute("partsclass");
                string tabIndexNumber = element.GetAttribute("tabindex");
                string baseName = element.GetAttribute("basename");
                // int.Parse here and below throws on non-numeric text, including an empty
                // tabindex. The catch at the end turns that into code 290.
                Point localtion = new Point(int.Parse(locationX), int.Parse(locationY));
                string assemblyoffsetx = element.GetAttribute("offsetx");
                string assemblyoffsety = element.GetAttribute("offsety");
				string widthAttribute = element.GetAttribute("width");
				string heightAttribute = element.GetAttribute("height");
				string tabstopAttribute = element.GetAttribute("tabstop");

                // -1 marks a size that was not given. Each part is replaced only when its
                // attribute is present, so width 80 alone gives 80 by -1.
                Size size = new Size(-1,-1);
				if(widthAttribute != "")
				{
					size.Width = int.Parse(widthAttribute);
				}
				if(heightAttribute != "")
				{
					size.Height = int.Parse(heightAttribute);
				}
				// tabstop defaults to true. bool.Parse accepts only true or false, in any letter
				// case, and anything else throws and becomes code 290.
				bool tabStop = true;
				if(tabstopAttribute != "")
				{
					tabStop = bool.Parse(tabstopAttribute);
				}

                ControlStructItem item = new ControlStructItem(assemblyName, className, localtion, size,
                        int.Parse(tabIndexNumber), baseName,tabStop);
                // basename is the key within the current tab's table. A repeated basename makes
                // Hashtable.Add throw, which ends in code 290, and so does a loadparts with no
                // tabpage before it.
                ctrlTabInnerList.Add(baseName, item);

                // The offset is applied only when both offsetx and offsety are given. A single
                // value on its own is ignored.
                if (assemblyoffsetx != "" && assemblyoffsety != "")
                {
                    Size offset = new Size(int.Parse(assemblyoffsetx),
                        int.Parse(assemblyoffsety));
                    item.OffsetSize = offset;
                }
                return base.Parse(element);
            }
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		/// <summary>
		/// 指定位置指定サイズで表示するためのパラメータを生成します.
		/// </summary>
		/// <param name="data">指定するテストデータです.</param>
		/// <returns>パラメータ [0]="X座標" [1]="Y座標"</returns>
		protected virtual Int32[] MakeArray( string data )
		{
			try
			{
				// 二つの数値と以下のデータだけ.
				string[] tokenArray = data.Split( new char [] {'-'} );
				// The text is split on '-', so 10-20 gives {10, 20}. Both 10 alone and a negative
				// value such as -5-3 give a token count other than two, which is code 290.
				if ( tokenArray.Length != 2 )
				{
					SetLastError(290);
					return null;
				}
				Int32 i = Convert.ToInt32( tokenArray[0] );
				Int32 j = Convert.ToInt32( tokenArray[1] );

				// 返戻します.
				return new int [] {i, j};
			}
			catch
			{
				// Tokens that Convert.ToInt32 cannot read, such as a-b, end here with code 864.
				SetLastError(864);
				return null;
			}
		}

		private int GetLastError( int errorCode)
		{
			// This uses the same scheme as the other parsers with a different second constant, so
			// 290 gives 0x1ADD0122.
			return ( errorCode + 0x18000000 + 0x02DD0000 );
		}

		private void SetLastError( int errorCode)
		{
			lastError = GetLastError( errorCode);
		}
	}
}
