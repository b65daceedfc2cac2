/*
 * Builds masked display logic objects from XML elements and registers them with a screen data
 * manager. Each of the three handlers follows the same steps. It reads its attributes and rejects
 * the element when a required one is empty. It converts the numeric attributes and creates one
 * logic object in the inherited synthesisObject field. It optionally attaches upper and lower
 * limit masks, then registers that same object as initialize logic and then as update logic under
 * the keyname. Errors raised here are shifted into this class's code range, while errors from the
 * data manager are copied unchanged.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 各種VT1パース要素ハンドラ(漢字機器のマスク処理に対応した機能群)
	/// </summary>
	public class VT1ParserMaskedUtil : VT1ParserUtil
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="app">アプリケーション</param>
		public VT1ParserMaskedUtil(IApplication app)
			: base(app)
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public VT1ParserMaskedUtil(IDocument doc)
			: base(doc)
		{
		}
		/// <summary>
		/// 拡張編集変数パース要素ハンドラのマスク対応版
		/// </summary>
		/// <param name="element">xml要素</param>
		/// <param name="vdataMan">オペレーション画面Data Manager</param>
		/// <param name="dataMan">データ管理マネージャ</param>
		/// <returns>パースに成功したときはTrue、失敗したときはFalseを返す</returns>
		public virtual bool ParseMaskedExVariable(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
		{
			// Any exception inside the block lands in the catch and is reported as
			// FailedToConvert. This includes a FormatException or OverflowException from
			// Convert.ToInt32 on a non-numeric units, range, maxlimit or minlimit value.
			try
			{
				string keyNameElement = element.GetAttribute("keyname");	// キー名
				string commandkyElement = element.GetAttribute("commandky");	// Ckey
				string unitsElement = element.GetAttribute("units");		// データの単位
				string rangeElement = element.GetAttribute("range");	// データの範囲
				// decimalcmdkey, unitscmdkey and rangecmdkey are optional and not checked, so they
				// reach the logic object as empty strings when absent.
				string decimalcommandkyElement = element.GetAttribute("decimalcmdkey");	// データの小数点位置
				string unitscmdkeyElement = element.GetAttribute("unitscmdkey");	// データの単位
				string rangecmdkeyElement = element.GetAttribute("rangecmdkey");	// データの範囲
								
				//Xmlに keyname,commandkyが存在するか判定する
				if (keyNameElement.Equals("") || commandkyElement.Equals("") || unitsElement.Equals("") || rangeElement.Equals(""))
				{
					// units and range are required as well as keyname and commandky, because both
					// are converted to integers below.
					SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
					return false;
				}

				//線源単位取得
				int unitsData = Convert.ToInt32(unitsElement);
				//線量範囲取得
				int rangeData = Convert.ToInt32(rangeElement);

				//データ加工ロジック作成	追加子ロジックにはcommondkeyが必要
				synthesisObject = new ExVariableMaskedMonitorViewLogicImpl(unitscmdkeyElement, rangecmdkeyElement, decimalcommandkyElement, unitsData, rangeData, commandkyElement, dataMan);	
				// The limit attributes are optional: an empty maxlimit skips the upper mask
				// entirely, while a present one is paired with maxmask, which is passed through
				// even when empty.
				string maxlimitElement = element.GetAttribute("maxlimit");			// 指示値上限
				if (!maxlimitElement.Equals(""))
				{
					//指示値上限機能追加
					int maxlimitData = Convert.ToInt32(maxlimitElement);
					((ExVariableMaskedMonitorViewLogicImpl)synthesisObject).SetMaxMask(maxlimitData, element.GetAttribute("maxmask"));
				}
				string minlimitElement = element.GetAttribute("minlimit");			// 指示値下限
				if (!minlimitElement.Equals(""))
				{
					//指示値下限機能追加
					int minlimitData = Convert.ToInt32(minlimitElement);
					((ExVariableMaskedMonitorViewLogicImpl)synthesisObject).SetMinMask(minlimitData, element.GetAttribute("minmask"));
				}
								
				//初期化時に実行したいロジックを登録
				if (!vdataMan.AddInitializeLogic(keyNameElement, (IInitializeLogic)synthesisObject))
				{
					// The data manager's own error code is copied as is, without the offset
					// SetLastError applies, and the update logic is not registered.
					lastError = vdataMan.LastError;
					return false;
				}

				//データ更新時に実行したいロジックを登録
				bool result = vdataMan.AddUpdateLogic(keyNameElement, (IUpdateLogic)synthesisObject);		//データ加工ロジックはUpdate(初期化ロジック)/View(更新ロジック)処理のどちらも必要

				// The same object is needed in both roles; initialize registration runs first, so
				// a failure here comes after that step has already succeeded.
				if (!result)
				{
					lastError = vdataMan.LastError;
					// 子ロジックの登録処理に失敗
					return false;
				}
				// result is always true here, since the false case returned above.
				return result;
			}
			catch
			{
				SetLastError(ErrorCodes.FailedToConvert);	// 変換に失敗しました。
				return false;
			}
		}

		/// <summary>
		/// モニタ系パース要素ハンドラのマスク対応版
		/// </summary>
		/// <param name="element">xml要素</param>
		/// <param name="vdataMan">オペレーション画面Data Manager</param>
		/// <param name="dataMan">データ管理マネージャ</param>
		/// <returns>パースに成功したときはtrue、失敗したときはfalseを返す</returns>
		public virtual bool ParseMaskedMon(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
		{
			// Unlike the two variable handlers, only keyname and commandky are required; units and
			// range are not read.
			try
			{
				string keyNameElement = element.GetAttribute("keyname");	//キー名
				string commandkyElement = element.GetAttribute("commandky");	//Ckey
				string maxlimitElement = element.GetAttribute("maxlimit");	//上限
				string maxmaskElement = element.GetAttribute("maxmask");		//上限時のデータ
				string minlimitElement = element.GetAttribute("minlimit");	//下限
				string minmaskElement = element.GetAttribute("minmask");		//下限時のデータ

				//Xmlに keyname,commandkyが存在するか判定する
				if (keyNameElement.Equals("") || commandkyElement.Equals(""))
				{
					SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
					return false;
				}

				//モニタロジック作成
				synthesisObject = new MaskedMonitorViewLogic(commandkyElement, dataMan);
				// Shared monitor attributes are applied through the base-class cast before the
				// mask limits are set; the call's outcome is not checked.
				CommonAttributeAnalize((MonitorViewLogic)synthesisObject, element);

				// For example maxlimit="100" with maxmask="---" gives SetMaxMask(100, "---");
				// without maxlimit no upper mask is set even if maxmask is given.
				if (!maxlimitElement.Equals(""))
				{
					//指示値上限機能追加
					int maxlimitData = Convert.ToInt32(maxlimitElement);
					((MaskedMonitorViewLogic)synthesisObject).SetMaxMask(maxlimitData, maxmaskElement);
				}

				if (!minlimitElement.Equals(""))
				{
					//指示値下限機能追加
					int minlimitData = Convert.ToInt32(minlimitElement);
					((MaskedMonitorViewLogic)synthesisObject).SetMinMask(minlimitData, minmaskElement);
				}

				//初期化時に実行したいロジックを登録
				if (!vdataMan.AddInitializeLogic(keyNameElement, (IInitializeLogic)synthesisObject))
				{
					lastError = vdataMan.LastError;
					return false;
				}
				//データ更新時に実行したいロジックを登録
				bool result = vdataMan.AddUpdateLogic(keyNameElement, (IUpdateLogic)synthesisObject); //モニタはUpdate / Viewタイミングどちらも必要

				if (!result)
				{
					lastError = vdataMan.LastError;
					// 子ロジックの登録処理に失敗
					return false;
				}
				return result;
			}
			catch
			{
				// Covers a non-numeric maxlimit or minlimit as well as exceptions thrown during
				// construction or registration.
				SetLastError(ErrorCodes.FailedToConvert);	// 変換に失敗しました。
				return false;
			}
		}

		/// <summary>
		/// 編集変数パース要素ハンドラのマスク対応版
		/// </summary>
		/// <param name="element">xml要素</param>
		/// <param name="vdataMan">オペレーション画面Data Manager</param>
		/// <param name="dataMan">データ管理マネージャ</param>
		/// <returns>パースに成功したときはtrue、失敗したときはfalseを返す</returns>
		public virtual bool ParseMaskedVariable(XmlElement element, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
		{
			// Same flow as ParseMaskedExVariable, but the logic object takes only units, range,
			// the command key and the data manager, and all mask attributes are read up front.
			try
			{
				string keyNameElement = element.GetAttribute("keyname");	// キー名
				string commandkyElement = element.GetAttribute("commandky");	// Ckey
				string unitsElement = element.GetAttribute("units");		// データの単位
				string rangeElement = element.GetAttribute("range");	// データの範囲
				string maxlimitElement = element.GetAttribute("maxlimit");		// 指示値上限
				string maxmaskElement = element.GetAttribute("maxmask");			// 指示値上限時のデータ
				string minlimitElement = element.GetAttribute("minlimit");		// 指示値下限
				string minmaskElement = element.GetAttribute("minmask");			// 指示値下限時のデータ

				//Xmlに keyname,commandkyが存在するか判定する
				if (keyNameElement.Equals("") || commandkyElement.Equals("") || unitsElement.Equals("") || rangeElement.Equals(""))
				{
					SetLastError(ErrorCodes.NotEnoughInformation);	// Xmlの要素が不足しています。
					return false;
				}

				//線源単位取得
				int unitsData = Convert.ToInt32(unitsElement);
				//線量範囲取得
				int rangeData = Convert.ToInt32(rangeElement);

				//データ加工ロジック作成
				synthesisObject = new VariableMaskedMonitorViewLogic(unitsData, rangeData, commandkyElement, dataMan);

				// Checked only after the object exists, since the mask setters are called on
				// synthesisObject.
				if (!maxlimitElement.Equals(""))
				{
					//指示値上限機能追加
					int maxlimitData = Convert.ToInt32(maxlimitElement);
					((VariableMaskedMonitorViewLogic)synthesisObject).SetMaxMask(maxlimitData, maxmaskElement);
				}
				if (!minlimitElement.Equals(""))
				{
					//指示値下限機能追加
					int minlimitData = Convert.ToInt32(minlimitElement);
					((VariableMaskedMonitorViewLogic)synthesisObject).SetMinMask(minlimitData, minmaskElement);
				}

				//初期化時に実行したいロジックを登録
				if (!vdataMan.AddInitializeLogic(keyNameElement, (IInitializeLogic)synthesisObject))
				{
					lastError = vdataMan.LastError;
					return false;
				}

				//データ更新時に実行したいロジックを登録
				bool result = vdataMan.AddUpdateLogic(keyNameElement, (IUpdateLogic)synthesisObject);		//データ加工ロジックはUpdate(初期化ロジック)/View(更新ロジック)処理のどちらも必要

				if (!result)
				{
					lastError = vdataMan.LastError;
					// 子ロジックの登録処理に失敗
					return false;
				}
				return result;
			}
			catch
			{
				SetLastError(ErrorCodes.FailedToConvert);	// 変換に失敗しました。
				return false;
			}
		}
		#region エラーコード処理

		/// <summary>
		/// エラーコードからVT1ParserMaskedUtil用エラーコードに変換する
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Adds a fixed offset of 0x18CA0000, so for example an error code of 3 becomes
			// 0x18CA0003. This keeps this class's codes apart from the other classes, which add
			// different offsets.
			return errorCode + 0x18000000 + 0xCA0000;
		}

		/// <summary>
		/// XMLファイル読み込み失敗時のエラーコードを変換して最終エラー値にセットする
		/// </summary>
		/// <param name="errorCode">変換前のエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
