/*
 * Builds an IoTestViewManagerImpl from a DEF XML element and registers it in the document.
 * ParseCreateViewMan gets the parent view manager and the three data managers through util, then
 * attaches the document and, if the document has one, an online mode manager.
 * GetParseSynsesisObject returns the built manager, or null before a successful creation.
 */
using System.Xml;
using MEXE02CommonLib;
using VT1Lib;

namespace ARLib
{
	/// <summary>
	/// IoTestViewManagerParserImpl の概要の説明です。
	/// </summary>
	public class IoTestViewManagerParserImpl : ViewManagerParserImpl
	{
		/// <summary>
		/// IoTestViewManager
		/// </summary>
		protected IoTestViewManagerImpl ioTestViewMan = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public IoTestViewManagerParserImpl()
		{
		}

		/// <summary>
		/// 解析合成データを取得する
		/// </summary>
		/// <returns>解析合成データ</returns>
		public override object GetParseSynsesisObject()
		{
			return ioTestViewMan;
		}

		/// <summary>
		/// ビューマネージャー作成処理
		/// </summary>
		/// <param name="element">作成用DEF要素</param>
		/// <returns>true：成功、false：失敗</returns>
		protected override bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewMan = null;
			object resMan = null;
			object vdataMan = null;
			object dataMan = null;
			// On failure, util's error code is kept and no manager is created.
			bool rc = util.GetViewObj(element, out topViewMan, out resMan, out vdataMan, out dataMan);
			if(!rc)
			{
				lastError = util.LastError;
				return false;
			}

			ioTestViewMan = new IoTestViewManagerImpl(
				keyname, topViewMan, (ResourceManager)resMan, 
				(CmdViewDataManager)vdataMan, (CmdDataManagerImpl)dataMan);
			ioTestViewMan.SetDocument(doc);

			string onlineModeManName = element.GetAttribute("onlinemodemanname");
			// The online mode manager is optional and is attached only when the document returns
			// one under the attribute's name.
			IOnlineModeManager omman = (IOnlineModeManager)doc.GetProperty(onlineModeManName);
			if(omman != null)
			{
				ioTestViewMan.SetOnlineModeManager(omman);
			}
			rc = doc.SetProperty(keyname, ioTestViewMan);
			if(!rc)
			{
				lastError = doc.LastError;
				return rc;
			}
			// Every manager is stored as a property, but only one without a parent view manager is
			// also added to the document's view managers.
			if(topViewMan == null)
			{
				rc = doc.AddViewManager(keyname, ioTestViewMan);
				if(!rc)
				{
					lastError = doc.LastError;
					return rc;
				}
				rc = doc.SetProperty(keyname, ioTestViewMan);
				if(!rc)
				{
					lastError = doc.LastError;
					return rc;
				}
			}
			return true;
		}

		/// <summary>
		/// 最終エラーコード作成
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>最終エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: errorCode 10 gives 10 + 536870912 + 458752 = 537329674.
			return errorCode+536870912+458752;
		}

		/// <summary>
		/// 最終エラー通知
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
   }
}
