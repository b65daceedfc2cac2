/*
 * Builds a WaveSamplingVersionCheckStartFunctionImpl from XML and registers it with a wave data
 * manager under the element's keyname. SetDocument must run first, because Parse reads the data
 * manager and ParserUtil from doc. After creating the function, base.Parse sends child elements to
 * the handlers here: ParseLoadLogic creates a logic through a parser loaded from an assembly, and
 * the two error-code handlers store codes on the function. Once all children parse, CheckSetLogic
 * validates the assembled function.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// VT1バージョンチェック機能（プロトコルV2付加仕様バージョン02）:サンプリング開始用パーサクラス
	/// </summary>
	public class WaveSamplingVersionCheckStartFunctionParserImpl : Parser2Impl, IDocumentSetter
	{
		/// <summary>
		/// ドキュメント。
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public WaveSamplingVersionCheckStartFunctionParserImpl () : base ()
		{
			this.parseElementTable.Add ("samplingerrorcode", new ParseElement (this.ParseSamplingErrorCode));
			this.parseElementTable.Add ("wavestoperrorcode", new ParseElement (this.ParseWaveStopErrorCode));
		}

		#region IDocumentSetterメンバ

		/// <summary>
		/// ドキュメントを設定する。
		/// </summary>
		/// <param name="doc">ドキュメント</param>
		public void SetDocument (IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		/// <summary>
		/// 解析を行います。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		public override bool Parse (XmlElement element)
		{
			// Reset first so that every failure path below sets its own code.
			this.lastError = 0;

			string keyName = element.GetAttribute ("keyname");
			string dataMan = element.GetAttribute ("dataname");
			if (keyName.Equals ("") ||
				dataMan.Equals (""))
			{
				this.SetLastError (VT1ErrorCode.XmlDataError);
				return false;
			}

			// The cast throws if the named property is not a WaveDataManagerImpl, and Parse has no
			// catch, so that exception reaches the caller.
			WaveDataManagerImpl dataman = (WaveDataManagerImpl)this.doc.GetProperty (dataMan);
			this.synthesisObject = new WaveSamplingVersionCheckStartFunctionImpl (dataman);
			// Registration happens before the children are parsed, so the function is already in
			// dataman even when a later step returns false.
			dataman.AddFunction (keyName, (IFunction)this.synthesisObject);

			this.util = new ParserUtil (this.doc);
			bool ret = base.Parse (element);
			if (ret == true)
			{
				// Runs only when every child parsed; on failure its LastError replaces lastError.
				ret = ((WaveSamplingVersionCheckStartFunctionImpl)this.synthesisObject).CheckSetLogic ();
				if (ret == false)
				{
					this.lastError = ((WaveSamplingVersionCheckStartFunctionImpl)this.synthesisObject).LastError;
				}
			}
			return ret;
		}

		/// <summary>
		/// 解析で作成した合成オブジェクトを取得します。
		/// </summary>
		/// <returns>合成オブジェクト</returns>
		public override object GetParseSynsesisObject ()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// サンプリングロジックで作成するロジックを設定する要素を解析します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected override bool ParseLoadLogic (XmlElement element)
		{
			// The same element goes to the created parser, so it carries both the assembly and
			// class attributes read here and whatever that parser reads; the class must implement
			// IDocumentSetter and IParser, or the casts below throw.
			string assemblyFileName = element.GetAttribute ("logicassembly");
			string className = element.GetAttribute ("logicclass");
			string keyName = element.GetAttribute ("keyname");
			if (assemblyFileName.Equals ("") ||
				className.Equals ("") ||
				keyName.Equals (""))
			{
				this.SetLastError (VT1ErrorCode.XmlDataError);
				return false;
			}

			//ロジッククラスのインスタンスを生成する。
			object obj = MEXE02CommonLib.AssemblyManager.GetInstance ().CreateInstance (assemblyFileName, className);

			//ドキュメントを設定する。
			((IDocumentSetter)obj).SetDocument (this.doc);

			//子要素を解析する。
			if (((IParser)obj).Parse (element) == false)
			{
				// The child parser's error code is passed up as it is, without this class's
				// offset.
				this.lastError = ((IParser)obj).LastError;
				return false;
			}

			//ロジッククラスのオブジェクトを取得する。
			object logic = ((IParser)obj).GetParseSynsesisObject ();

			//サンプリングロジックに登録する。
			return ((WaveSamplingVersionCheckStartFunctionImpl)this.synthesisObject).AddLogic (keyName, logic);
		}

		/// <summary>
		/// サンプリングパラメータの正常終了時にセットするエラーコードを
		/// 設定する要素を解析します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected virtual bool ParseSamplingErrorCode (XmlElement element)
		{
			// A null result means the conversion failed, and util.LastError is copied unchanged.
			object code = this.util.ConvertEnumStrToCode (element);
			if (code == null)
			{
				this.lastError = util.LastError;
				return false;
			}

			((WaveSamplingVersionCheckStartFunctionImpl)this.synthesisObject).SamplingErrorCode = (int)code;
			return true;
		}

		/// <summary>
		/// サンプリングパラメータの波形設定異常時にセットするエラーコードを
		/// 設定する要素を解析します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected virtual bool ParseWaveStopErrorCode (XmlElement element)
		{
			// Same conversion as ParseSamplingErrorCode, but the code is stored as
			// WaveStopErrorCode.
			object code = this.util.ConvertEnumStrToCode (element);
			if (code == null)
			{
				this.lastError = util.LastError;
				return false;
			}

			((WaveSamplingVersionCheckStartFunctionImpl)this.synthesisObject).WaveStopErrorCode = (int)code;
			return true;
		}
		#region privateメソッド

		/// <summary>
		/// エラーコードから、出力エラーコードを求める。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>出力エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: errorCode 1 gives 413532161.
			return (errorCode + 402653184 + 10878976);
		}
		
		/// <summary>
		/// エラーコードから、出力エラーコードを生成して、内部エラーコードに設定する。
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
