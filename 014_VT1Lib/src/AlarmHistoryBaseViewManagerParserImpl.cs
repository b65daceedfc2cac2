/*
 * Builds an AlarmHistoryBaseViewManagerImpl from a view manager XML element and registers it with
 * the document. ParseCreateViewMan gets the parent view manager and the supporting managers
 * through ParserUtilEx and constructs the manager under keyname. It then gives the manager the
 * document and an optional online mode manager and stores it as a document property.
 * GetParseSynsesisObject returns the built object afterwards. A manager with no parent is also
 * added to the document's view managers.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// AlarmHistoryBaseViewManagerImplをxml定義から生成するクラス
	/// <VIEWMANAGER
	///	key="DEF_BASEVIEW"
	///	clsname="VT1Lib.AlarmHistoryBaseViewManagerParserImpl"
	///	keyname="VW"
	/// </VIEWMANAGER>
	/// プロパティ
	///	viewmanagername:ビューマネージャ名
	///	toplevelviewname:トップビュー名
	/// </summary>
	#region AlarmHistoryBaseViewManagerParserImpl
	public class AlarmHistoryBaseViewManagerParserImpl : ViewManagerParserImpl
	{
		/// <summary>
		/// 合成クラスのobjectを戻す
		/// </summary>
		/// <returns>合成クラスのobject</returns>
		public override object GetParseSynsesisObject()
		{																			
			return baseViewMan;
		}
		
		/// <summary>
		/// viewmanagerスタック
		/// </summary>
		/// <param name="element">viewmanager要素</param>
		/// <returns>success or not</returns>
		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager parentViewMan = null;
			object resMan = null;
			object vdataMan = null;
			object dataMan = null;
			object viewManList= null;
			object locMan = null;
			ParserUtilEx parserEx = new ParserUtilEx(doc);
			// A failure here returns before construction, leaving baseViewMan unchanged and the
			// helper's error code in lastError.
			bool bret = parserEx.GetViewObj( element, out parentViewMan, out resMan, out vdataMan, out dataMan, out viewManList, out locMan );
			if( bret == false )
			{
				lastError = parserEx.LastError;
				return bret;
			}
			baseViewMan = new AlarmHistoryBaseViewManagerImpl(keyname, parentViewMan,(ResourceManager)resMan,
				(CmdViewDataManager)vdataMan,
				(CmdDataManagerImpl)dataMan, 
				(System.Collections.Hashtable)viewManList, 
				(PartsViewLocationManager)locMan );

			baseViewMan.SetDocument(doc);
			//ProductionKindの設定
			string		gc_name = element.GetAttribute( "onlinemodemanname" );
			// When the lookup yields null, the online mode setup is skipped. A registered object
			// of another type throws InvalidCastException on this cast.
			IOnlineModeManager gc_mngr = (IOnlineModeManager)doc.GetProperty(gc_name);
			if( gc_mngr != null )
			{
				baseViewMan.SetOnlineModeManager( gc_mngr );
			}
			//登録できる物は全部登録しておく
			bret = doc.SetProperty( keyname, baseViewMan );
			// Each document call that fails returns at once with the document's error code, so
			// later registrations are not attempted.
			if( bret == false )
			{
				lastError = doc.LastError;
				return bret;
			}
			if( parentViewMan == null )	//トップビューの場合のみ、ViewManagerに登録する。
			{
				bret = doc.AddViewManager( keyname, baseViewMan );
				if( bret == false )
				{
					lastError = doc.LastError;
					return bret;
				}
				bret = doc.SetProperty( keyname, baseViewMan );
				if( bret == false )
				{
					lastError = doc.LastError;
					return bret;
				}
			}
			return true;
		}
		private int	GetLastError( int errorCode )
		{
			return  errorCode + 402653184 + 31064064;
		}


		private void	SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}

		/// <summary>
		/// アラーム履歴エディットビュー制御クラス
		/// </summary>
		protected BaseViewManagerImpl baseViewMan;
	}
	#endregion
}
