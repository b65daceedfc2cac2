/*
 * Builds a BaseViewManager2Impl from a view manager XML element and registers it with the
 * document. ParseCreateViewMan has a ParserUtilEx read the top view manager and the shared
 * managers referenced by the element, then constructs the manager under keyname and hands it the
 * document. It attaches the online mode manager named by the element's onlinemodemanname attribute
 * when the document holds one, and stores the manager as a document property. When there is no top
 * view manager, the object is also added as a view manager. GetParseSynsesisObject returns the
 * object created here.
 */
using System;
using System.Xml;
using System.Collections;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// BaseViewManager2クラスをパースするパーサクラス
	/// </summary>
	public class BaseViewManager2ParserImpl : ViewManagerParserImpl
	{
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public BaseViewManager2ParserImpl()
		{
		}

		/// <summary>
		/// 合成オブジェクトを戻す関数
		/// </summary>
		/// <returns>成功時：対応するインターフェース、失敗時：null</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// viewmanagerをパースする
		/// </summary>
		/// <returns>成功ならtrue</returns>
		override protected bool ParseCreateViewMan(XmlElement element)
		{
			IViewManager topViewManager = null;
			Object resourceManager = null;
			Object commandViewDataManager = null;
			Object commandDataManager = null;
			Object hashTable = null;
			Object partsViewLocationManager = null;

			ParserUtilEx util = new ParserUtilEx(doc);
			bool result = util.GetViewObj(
				element,
				out topViewManager,
				out resourceManager,
				out commandViewDataManager,
				out commandDataManager,
				out hashTable,
				out partsViewLocationManager);
			// On failure nothing is created, and the helper's error code is passed on unchanged.
			if (!result)
			{
				lastError = util.LastError;
				return result;
			}

			synthesisObject =
				new BaseViewManager2Impl(
				keyname,
				topViewManager,
				(ResourceManager)resourceManager,
				(CmdViewDataManager)commandViewDataManager,
				(CmdDataManagerImpl)commandDataManager,
				(Hashtable)hashTable,
				(PartsViewLocationManager)partsViewLocationManager);

			((BaseViewManager2Impl)synthesisObject).SetDocument(doc);

			string onlinemodemanname = element.GetAttribute("onlinemodemanname");
			// When the document holds no object under this name, the manager is left without an
			// online mode manager.
			IOnlineModeManager online = (IOnlineModeManager)doc.GetProperty(onlinemodemanname);
			if (online != null)
			{
				((BaseViewManager2Impl)synthesisObject).SetOnlineModeManager(online);
			}

			// The property is stored before the view manager registration, so a failure here stops
			// the method before the object is added as a view manager.
			result = doc.SetProperty(keyname, synthesisObject);
			if (!result)
			{
				lastError = doc.LastError;
				return result;
			}

			//トップではなかったら、ドキュメントに登録
			if (topViewManager == null)
			{
				result = doc.AddViewManager(keyname, (IViewManager)synthesisObject);
				if (!result)
				{
					lastError = doc.LastError;
					return result;
				}

				//IViewManagerを登録する前にobjectにしているのでProppatyにもセットする
				result = doc.SetProperty(keyname, synthesisObject);
				if (!result)
				{
					lastError = doc.LastError;
					return result;
				}
			}

			return true;
		}

		/// <summary>
		/// 子クラス用エラーコード取得
		/// </summary>
		/// <param name="errorCode">0～999</param>
		/// <returns>コンポーネントID 0x18000000固定 + 0x01120000 + エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// For error code 5 this gives 0x19120005, which keeps parser errors in a separate
			// range from the 0x1913 codes of BaseViewManager2Impl.
			return errorCode + 0x18000000 + 0x01120000;
		}

		/// <summary>
		/// 子クラス用エラーコードセット
		/// </summary>
		/// <param name="errorCode">0～999の整数を与えてください。</param>
		/// <returns>なし</returns>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
