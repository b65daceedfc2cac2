/*
 * Builds an OfflineModeFunctionImpl from XML and registers it in the document. SetDocument must
 * come before Parse, because Parse looks up the online-mode manager by name in doc and registers
 * the new function there. Parse needs both keyname and onlinemodemanname attributes. It runs
 * base.Parse and CheckSetLogic, then adds the function to the document under keyname. Failures in
 * any step are returned with the failing object's error code.
 */
using System;
using System.Xml;

using System.Windows.Forms;

using MEXE02CommonLib;


namespace VT1Lib
{
	/// <summary>
	/// OfflineModeFunctionImpl の組み立てを行うクラス
	/// </summary>
	public class OfflineModeFunctionParserImpl : Parser2Impl, IDocumentSetter
	{

		#region メンバー

		protected IDocument doc	= null; // ドキュメント

		#endregion メンバー

		#region 初期化
		public OfflineModeFunctionParserImpl()
		{
		}

		#endregion 初期化

		#region インターフェース
		/// <summary>
		/// ドキュメントオブジェクトを設定する
		/// </summary>
		/// <param name="doc">ドキュメントオブジェクト</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The root path is taken from the document so relative paths resolve against it.
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// OfflineModeFunctionImpl クラスのパース
		/// </summary>
		/// <param name="element">要素</param>
		/// <returns>読み込み成功の場合はtrueを返します</returns>
		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			string keyname		= element.GetAttribute("keyname");
			string onlinemodemanname	= element.GetAttribute("onlinemodemanname");
			// Both attributes are required; if either is missing, 290 is reported, which becomes
			// 0x198A0122.
			if (   keyname.Equals("")
				|| onlinemodemanname.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// これから作成する OfflineModeFunctionImpl が使用する OnlineModeManagerを取得
			IOnlineModeManager onlineModeMan = (IOnlineModeManager)doc.GetProperty(onlinemodemanname);

			// OfflineModeFunctionImpl クラスを作る
			synthesisObject = new OfflineModeFunctionImpl(onlineModeMan);

			// The utility is created per parse with the current document.
			util = new ParserUtil(doc);

			// 親クラスを呼ぶ
			bool ret = base.Parse(element);

			// 各種ロジックのセットチェック、引数でロジックを受け取っている部分を想定
			if (ret)
			{
				// The casts reach the interface members through IFunction.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret)
				{
					lastError = ((ILastError)(IFunction)synthesisObject).LastError;
					return ret;
				}

				// 機能生成後に自分自身をドキュメントに追加する
				ret = doc.AddFunction(keyname, (IFunction)synthesisObject);
				// The function is registered only after its logic check passes. A failed
				// registration returns the document's error code.
				if (!ret)
				{
					lastError = ((ILastError)doc).LastError;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#endregion インターフェース

		#region エラー番号

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x018A0000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号

	}
}
