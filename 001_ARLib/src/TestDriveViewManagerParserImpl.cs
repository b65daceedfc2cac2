/*
 * Builds a TestDriveViewManagerImpl from an XML element: ParseCreateViewMan gets the parent view
 * manager and three objects through util.GetViewObj, casts them into the manager's constructor and
 * hands it the document. It then looks up an online mode manager named by the "onlinemodemanname"
 * attribute, stores the manager as a document property under keyname, and, when there is no
 * parent, also registers it as a view manager. GetParseSynsesisObject returns the manager from the
 * last parse, or null before any. Each failure copies the error code from util or the document
 * into lastError and returns false.
 */
using System.Xml;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// テストドライブ画面用の画面マネージャクラスCSVファイル用行解析クラス
	/// </summary>
	public class TestDriveViewManagerParserImpl : ViewManagerParserImpl
	{
		#region プロパティ

		/// <summary>
		/// テストドライブ画面の画面マネージャ
		/// </summary>
		protected TestDriveViewManagerImpl testDriveViewMan;

		#endregion //プロパティ
		#region コンストラクタ・デストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TestDriveViewManagerParserImpl()
		{
		}
		#endregion //コンストラクタ・デストラクタ
		#region 解析処理

		/// <summary>
		/// 解析合成されたオブジェクトを取得する
		/// </summary>
		/// <returns>解析合成されたオブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return testDriveViewMan;
		}

		/// <summary>
		/// 画面マネージャの作成を解析する
		/// </summary>
		/// <param name="element">要素</param>
		/// <returns>true:成功, false:失敗</returns>
		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager		topViewMan;
			object				obj1;
			object				obj2;
			object				obj3;
			// The out objects are cast unchecked below, so they must be a ResourceManager,
			// CmdViewDataManager and CmdDataManagerImpl in that order, or the casts throw.
			if (!util.GetViewObj(element, out topViewMan, out obj1, out obj2, out obj3))
			{
				lastError	= util.LastError;
				return false;
			}

			//テストドライブ画面の画面マネージャクラスを作成する
			testDriveViewMan	= new TestDriveViewManagerImpl(
															  keyname,
															  topViewMan,
															  (ResourceManager)obj1,
															  (CmdViewDataManager)obj2,
															  (CmdDataManagerImpl)obj3);
			//ドキュメントをセットする
			testDriveViewMan.SetDocument(doc);

			//オンラインモードマネージャをセットする
			string	onlineModeManName			= element.GetAttribute("onlinemodemanname");
			IOnlineModeManager	onlineModeMan	= (IOnlineModeManager )doc.GetProperty(onlineModeManName);
			// When the lookup yields null, the manager keeps no online mode manager and its
			// ErrorNotify forwards only to the parent.
			if (onlineModeMan	!= null)
			{
				testDriveViewMan.SetOnlineModeManager(onlineModeMan);
			}

			//プロパティに画面マネージャクラスをセットする
			if (!doc.SetProperty( keyname, testDriveViewMan))
			{
				lastError	= ((ILastError)doc).LastError;
				return false;
			}

			//親画面マネージャがなかったら、画面マネージャの登録を行う
			if (topViewMan == null)
			{
				//登録
				if (!doc.AddViewManager(keyname, testDriveViewMan))
				{
					lastError	= ((ILastError)doc).LastError;
					return false;
				}
				//最上位画面になった時のために、プロパティに画面マネージャをセットする
				if (!doc.SetProperty(keyname, testDriveViewMan))
				{
					lastError	= ((ILastError)doc).LastError;
					return false;
				}
			}
			return true;
		}

		#endregion //解析処理
		#region その他
		/// <summary>
		/// エラーコードを機能エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>機能エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Moves the code into this class's range; error 1 becomes 0x20000000 + 0x000C0000 + 1
			// = 0x200C0001.
			return (errorCode + (int)LibraryCode.ARLIB_DLL + (int)ClassCode.TESTDRIVEVIEWMANAGERPARSERIMPL);
		}
		
		/// <summary>
		/// 機能エラーコードをセットする
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			//エラーコードを機能エラーコードに変換して、セットする
			lastError = GetLastError(errorCode);
		}
		#endregion //その他
	}
}
