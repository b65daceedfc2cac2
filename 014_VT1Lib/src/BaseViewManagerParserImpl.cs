/*
 * Turns a view-manager XML element into a BaseViewManagerImpl. Collaborators are gathered with
 * ParserUtilEx, then the manager is constructed and given the document and an optional online mode
 * manager. It is then stored in the document under the inherited keyname. A manager with no parent
 * is also added to the document's view managers.
 */
using System.Xml;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	#region Class BaseViewManagerParserImpl
	/// <summary>
	/// 基本的なビューマネージャパーサー
	/// </summary>
	public class BaseViewManagerParserImpl : ViewManagerParserImpl
	{

		#region Member Variable
		/// <summary>
		/// Set once construction succeeds, even if a later registration step fails; null before any
		/// parse.
		/// </summary>
		protected BaseViewManagerImpl baseViewMan;

		#endregion



		#region Constructor
		public BaseViewManagerParserImpl()
		{
		}
		#endregion Constructor


		#region implements IParser member
		/// <summary>
		/// 合成オブジェクトを返す
		/// </summary>
		/// <returns></returns>
		public override object GetParseSynsesisObject()
		{
			return baseViewMan;
		}
		#endregion

		#region Logic processing method
		/// <summary>
		/// ビューの生成処理
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewMan				 = null;		// ビューマネージャ
			object resMan						 = null;		// リソースマネージャ
			object vdataMan						 = null;		// ビューデータマネージャ
			object dataMan						 = null;		// データマネージャ
			object viewManList					 = null;		// パーツリスト
            object tmpLocMan = null;                                //レイアウト管理者


			ParserUtilEx util = new ParserUtilEx(doc);
			// On failure nothing is built, and the utility's error is passed on.
			bool result = util.GetViewObj(element,
										  out	topViewMan,
										  out	resMan,
										  out	vdataMan, 
										  out	dataMan,
										  out	viewManList,
                                          out   tmpLocMan);
			if (result == false)
			{
				lastError = util.LastError;

				return result;
			}

			// ビュー情報を保持する
			baseViewMan = new BaseViewManagerImpl( keyname, topViewMan, (ResourceManager)resMan,
														 (CmdViewDataManager)vdataMan, (CmdDataManagerImpl)dataMan,
                                                         (Hashtable)viewManList, (PartsViewLocationManager)tmpLocMan);

			baseViewMan.SetDocument( doc );


            // The attribute names a document property; if no manager is found under that name,
            // none is attached.
            string onlinemodemanname = element.GetAttribute("onlinemodemanname");
            IOnlineModeManager onlineModeMan = (IOnlineModeManager)doc.GetProperty(onlinemodemanname);
            if (onlineModeMan != null)
            {
                baseViewMan.SetOnlineModeManager(onlineModeMan);
            }

			// 操作画面追加用
			result = doc.SetProperty( keyname, baseViewMan );
	
			if( result == false )
			{
				lastError = doc.LastError;
				return result;
			}

			// Only a manager without a parent goes into the document's view manager list, and its
			// property under keyname is set again after it is added.
			if( topViewMan == null )
			{
				result = doc.AddViewManager( keyname, baseViewMan );
				if( result == false )
				{
					lastError = doc.LastError;
					return result;
				}

				result = doc.SetProperty( keyname, baseViewMan );

				if( result == false )
				{
					lastError = doc.LastError;
					return result;
				}
			}

			return true;
		}

		#endregion

		#region エラーコードの取得、設定
		/// <summary>
		/// エラーコードの取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError( int errorCode )
		{
			return( errorCode + 402653184 + 13434880 );
		}
	
		/// <summary>
		/// エラーコード設定
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError( int errorCode )
		{
			this.lastError = GetLastError( errorCode );
		}
		#endregion
	}
	#endregion
}
