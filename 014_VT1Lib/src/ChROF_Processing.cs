using System;
using System.Reflection;
using MEXE02CommonLib;
using System.Xml;

// [Obsolete]対象警告非表示
#pragma warning disable 0618
namespace VT1Lib
{
	/// <summary>
	///  ChROFリソース切替えクラス
	/// </summary>
	public class ChangeResourceMonitorStart2Function : MonitorStartFunctionImpl
	{
		#region フィールド

		/// <summary>
		/// 小数点桁数読込ロジック
		/// </summary>
		protected DecimalPlacesLogic decimalLgc;

		/// <summary>
		/// 別処理実行ロジック
		/// </summary>
		protected DoLogicBase doLgc;
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataMan">データマネージャ</param>
		public ChangeResourceMonitorStart2Function(BasicDataManager dataMan)
			: base(dataMan)
		{
		}

		/// <summary>
		/// ロジッククラスを追加する
		/// </summary>
		/// <param name="key">取得キー</param>
		/// <param name="o">追加クラス</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool AddLogic(string key, object o)
		{
			// DecimalPlacesLogic is tested first, so an object that is both kinds is stored as the
			// decimal logic. Any other object goes to the base class.
			bool ret = true;
			// 小数点桁数読込ロジック？
			if (o is DecimalPlacesLogic)
			{
				decimalLgc = (DecimalPlacesLogic)o;
				ret = true;
			}
			// 別処理実行ロジック？
			else if (o is DoLogicBase)
			{
				doLgc = (DoLogicBase)o;
				ret = true;
			}
			else
			{
				ret = base.AddLogic(key, o);
			}

			return ret;
		}

		#region IAddLogicメンバ

		/// <summary>
		/// ロジッククラスのチェック
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool CheckSetLogic()
		{
			// 設定不足
			if (decimalLgc == null || doLgc == null)
			{
				// The decimal and do logics are checked before the base class checks run.
				SetLastError(ErrorCode.BaseCode800);
				return false;
			}
			
			return base.CheckSetLogic();
		}

		#endregion

		#region IFunctionメンバ

		/// <summary>
		/// 機能を実行する
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool DoFunction()
		{
			// エラーコードクリア
			lastError = 0;

			// データを読込む
			if (!decimalLgc.ReadDecimalPlaces())
			{
				// エラー内容を設定
				lastError = decimalLgc.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey((lastError & 0xFFFF)))
				{
					// Only the low 16 bits are matched against the swap table, and a replacement
					// is re-encoded with this class's error base. The same mapping applies to each
					// step below.
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}
				return false;
			}

			if (!doLgc.DoLogic())
			{
				// エラー内容を設定
				lastError = doLgc.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey((lastError & 0xFFFF)))
				{
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}
				return false;
			}

			// ビューデータマネージャの取得
			BaseViewManager2Impl viewMan;
			// dataMan.ViewManager must be a BaseViewManager2Impl, otherwise this cast throws.
			viewMan = (BaseViewManager2Impl)dataMan.ViewManager;

			// リソースの切替え
			if (!viewMan.ChangeResource())
			{
				// エラー内容を設定
				lastError = viewMan.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey((lastError & 0xFFFF)))
				{
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}
				return false;
			}

			// The base monitor start runs only after resources have switched.
			return base.DoFunction();
		}

		#endregion

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184		// ツールレイヤ
				+ 19136512;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion

		#endregion
	}

	/// <summary>
	/// ChROFリソース切換え解析クラス
	/// </summary>
	class ChangeResourceMonitorStart2FunctionParserImpl : Parser2Impl,IDocumentSetter
	{
		#region フィールド

		/// <summary>
		/// ドキュメントオブジェクト
		/// </summary>
		protected IDocument doc;

		#endregion

		#region メソッド

		public ChangeResourceMonitorStart2FunctionParserImpl()
		{
		}

		#region IDocumentSetter メンバ

		/// <summary>
		/// ドキュメントクラスを格納する
		/// </summary>
		/// <param name="doc">ドキュメントクラス</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		#region パース処理

		/// <summary>
		/// パース処理を行う
		/// </summary>
		/// <param name="element">XMLエレメント</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool Parse(XmlElement element)
		{
			// エラーコードクリア
			lastError = 0;

			string dataManName;
			// dataman属性を取得します。
			dataManName = element.GetAttribute("dataman");

			// 属性データが無い時
			if (dataManName.Equals(""))
			{
				// エラー内容を設定
				SetLastError(ErrorCode.BaseCode290);
				return false;

			}

			// データマネージャの取得
			BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataManName);

			// 関数クラスの生成
			synthesisObject = new ChangeResourceMonitorStart2Function(dataMan);

			// パースユーティリティの生成
			util = new ParserUtil(doc);
			// CheckSetLogic runs after base.Parse so that every child logic has already been
			// added.
			bool ret = base.Parse(element);
			if(ret)
			{
				// ロジック要素の設定状態を解析後にチェックする
				ret = ((IFunction)synthesisObject).CheckSetLogic();
				if(!ret)
				{
					// The function's error is copied so that the parser reports it.
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}
			return ret;
		}

		#endregion

		#region パース結果

		/// <summary>
		/// パース結果を返す
		/// </summary>
		/// <returns>パース結果オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184		// ツールレイヤ
			   + 19070976;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}


		#endregion

		#endregion
	}

	/// <summary>
	///  ChROFリソース切替えクラス
	/// </summary>
	/// <remarks>
	/// Version.3.13.0-015対応にて追加
	/// 外部ツールではRCSアプリと比べて大きな処理は行いません
	/// 外部ツールの処理時間帯に緊急停止が発生した場合、
	/// リソースデータの切替えALMが上がるためこの時にリソースデータの取得を行います
	/// 本クラスの処理は解析ファイルで指定が無い場合に
	/// ここの機能で監視開始切替え時にリソースデータの取得を行います
	/// </remarks>
	public class ChangeResourceMonitorStartFunction : MonitorStartFunctionImpl
	{
		#region フィールド

		/// <summary>
		/// 小数点桁数読込ロジック
		/// </summary>
		protected DecimalPlacesLogic decimalLgc;

		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataMan">データマネージャ</param>
		public ChangeResourceMonitorStartFunction(BasicDataManager dataMan)
			: base(dataMan)
		{
		}

		/// <summary>
		/// ロジッククラスを追加する
		/// </summary>
		/// <param name="key">取得キー</param>
		/// <param name="o">追加クラス</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool AddLogic(string key, object o)
		{
			bool ret = true;
			// 小数点桁数読込ロジック？
			if (o is DecimalPlacesLogic)
			{
				// Any object other than DecimalPlacesLogic is handed to the base class.
				decimalLgc = (DecimalPlacesLogic)o;
				ret = true;
			}
			else
			{
				ret = base.AddLogic(key, o);
			}

			return ret;
		}

		#region IAddLogicメンバ

		/// <summary>
		/// ロジッククラスのチェック
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool CheckSetLogic()
		{
			// 設定不足
			if (decimalLgc == null)
			{
				SetLastError(ErrorCode.BaseCode800);
				return false;
			}
			
			return base.CheckSetLogic();
		}

		#endregion

		#region IFunctionメンバ

		/// <summary>
		/// 機能を実行する
		/// </summary>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool DoFunction()
		{
			// エラーコードクリア
			lastError = 0;

			// データを読込む
			if (!decimalLgc.ReadDecimalPlaces())
			{
				// エラー内容を設定
				lastError = decimalLgc.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey((lastError & 0xFFFF)))
				{
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}
				return false;
			}

			// ビューデータマネージャの取得
			BaseViewManager2Impl viewMan;
			// dataMan.ViewManager must be a BaseViewManager2Impl, otherwise this cast throws.
			viewMan = (BaseViewManager2Impl)dataMan.ViewManager;

			// リソースの切替え
			if (!viewMan.ChangeResource())
			{
				// エラー内容を設定
				lastError = viewMan.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey((lastError & 0xFFFF)))
				{
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}
				return false;
			}

			// ビューデータの更新
			if (!viewMan.UpdateView())
			{
				// エラー内容を設定
				lastError = viewMan.LastError;

				// リソース入替が必要ならば入替える
				if (swapMessageCodeTbl.ContainsKey((lastError & 0xFFFF)))
				{
					lastError = GetLastError((int)swapMessageCodeTbl[(lastError & 0xFFFF)]);
				}
				return false;
			}

			// The base monitor start runs only after the view has been updated.
			return base.DoFunction();
		}

		#endregion

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184	// ツールレイヤ
				+ 17891328;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion

		#endregion
	}

	/// <summary>
	/// ChROFリソース切換え解析クラス
	/// </summary>
	/// <remarks>
	/// Version.3.13.0-015対応にて追加
	/// 本クラスは解析ファイルに処理記述が無い際に呼出される
	/// ソースコードの変更による動作の変化を無くすため
	/// MonitorStart解析クラスで解析されたXMLエレメントを
	/// ChangeResourceMonitorStartFunctionParserImplクラスの解析に渡す
	/// </remarks>
	public class ChangeResourceMonitorStartFunctionParserImpl : Parser2Impl,IDocumentSetter
	{
		#region フィールド

		/// <summary>
		/// ドキュメントオブジェクト
		/// </summary>
		protected IDocument doc;

		#endregion

		#region メソッド

		public ChangeResourceMonitorStartFunctionParserImpl()
		{
		}

		#region IDocumentSetter メンバ

		/// <summary>
		/// ドキュメントクラスを格納する
		/// </summary>
		/// <param name="doc">ドキュメントクラス</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		#region パース処理

		/// <summary>
		/// パース処理を行う
		/// </summary>
		/// <param name="element">XMLエレメント</param>
		/// <returns><c>true</c>:成功、<c>false</c>:失敗</returns>
		public override bool Parse(XmlElement element)
		{
			// エラーコードクリア
			lastError = 0;

			string dataManName;
			// dataman属性を取得します。
			dataManName = element.GetAttribute("dataman");

			// 属性データが無い時
			if (dataManName.Equals(""))
			{
				// エラー内容を設定
				SetLastError(ErrorCode.BaseCode290);
				return false;

			}

			// データマネージャの取得
			BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(dataManName);

			// 関数クラスの生成
			synthesisObject = new ChangeResourceMonitorStartFunction(dataMan);

			// パースユーティリティの生成
			util = new ParserUtil(doc);
			// CheckSetLogic runs after base.Parse so that every child logic has already been
			// added.
			bool ret = base.Parse(element);
			if(ret)
			{
				// ロジック要素の設定状態を解析後にチェックする
				ret = ((IFunction)synthesisObject).CheckSetLogic();
				if(!ret)
				{
					// The function's error is copied so that the parser reports it.
					lastError = ((IFunction)synthesisObject).LastError;
				}
			}
			return ret;
		}

		#endregion

		#region パース結果

		/// <summary>
		/// パース結果を返す
		/// </summary>
		/// <returns>パース結果オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion

		#region エラーデータ操作メソッド

		/// <summary>
		/// エラー番号をlastErrorにセットされる値に変換し返します。
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184		// ツールレイヤ
			   + 17825792;
		}

		/// <summary>
		/// エラーコード番号を設定します。
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion

		#endregion
	}
}
