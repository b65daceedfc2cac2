/*
 * Reads a wave-sampling version-check element into a WaveSamplingVersionCheckLogicV2Impl. Parse
 * checks four required attributes, builds the logic object and a VT1ParserUtil, then passes the
 * element to base.Parse, which calls the handlers the constructor registers for child elements.
 * ParseVersionControl and ParseVersionList both cast this.synthesisObject, and ParseVersionList
 * also uses this.util, so both need Parse to have built those objects first. Each error is stored
 * in lastError as a local code plus a fixed offset.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// VT1バージョンチェック機能（プロトコルV2付加仕様バージョン02）:各サンプリングモードのパーサクラス
	/// </summary>
	public class WaveSamplingVersionCheckLogicV2ParserImpl : VT1ParserImpl
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public WaveSamplingVersionCheckLogicV2ParserImpl ()
		{
			// The table maps a child element name to its handler: versioncontrol attaches the
			// logic to a version control, and each verlist adds one version range entry.
			this.parseElementTable.Add("versioncontrol", new ParseElement(this.ParseVersionControl));
			this.parseElementTable.Add("verlist", new ParseElement(this.ParseVersionList));
		}

		/// <summary>
		/// 解析を行います。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		public override bool Parse(XmlElement element)
		{
			try
			{
				string keyName = element.GetAttribute("keyname");
				string waitTimer = element.GetAttribute("waittimer");
				string maxN = element.GetAttribute("maxN");
				string commandKey = element.GetAttribute("commandkey");

				if(keyName.Equals("")
					|| waitTimer.Equals("")
					|| maxN.Equals("")
					|| commandKey.Equals("")
					)
				{
					this.SetLastError (VT1ErrorCode.XmlDataError);
					return false;
				}

				// Cleared only after the attribute check, so a missing attribute leaves
				// XmlDataError (plus offset) in lastError.
				lastError = 0;

				int wait = System.Convert.ToInt32(waitTimer);
				// short.Parse throws on non-numeric text or values outside -32768..32767, and the
				// catch below turns that, like any other failure here, into code 2562 plus the
				// offset.
				short ma = short.Parse(maxN);
				IProtocolManager pmg = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
				this.synthesisObject
					= new WaveSamplingVersionCheckLogicV2Impl (pmg, wait, ma, commandKey);
				this.util = new VT1ParserUtil (this.gm);

				return base.Parse (element);
			}
			catch
			{
				this.SetLastError (2562);
				return false;
			}
		}

		/// <summary>
		/// 解析で作成した合成オブジェクトを取得します。
		/// </summary>
		/// <returns>合成オブジェクト</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// バージョンコントロール オブジェクトを設定します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected virtual bool ParseVersionControl(XmlElement element)
		{
			try
			{
				string versionControlKey = element.GetAttribute("name");

				if(versionControlKey.Equals(""))
				{
					this.SetLastError (VT1ErrorCode.XmlDataError);
					return false;
				}

				// If the named property is null or of another type, the cast or the next call
				// throws, and the catch reports XmlDataError.
				VersionControl vc = (VersionControl)this.gm.GetProperty(versionControlKey);

				// On failure the logic's own LastError is copied unchanged; the protocol version
				// is copied from vc whether or not registration succeeded.
				bool res = vc.AddProtocolVersionControl ((IProtocolVersion)this.synthesisObject);
				if(res == false)
				{
					lastError = ((IProtocolVersion)this.synthesisObject).LastError;
				}
				((IProtocolVersion)this.synthesisObject).ProtocolVersion = vc.ProtocolVersion;

				return res;
			}
			catch
			{
				this.SetLastError (VT1ErrorCode.XmlDataError);
				return false;
			}
		}

		/// <summary>
		/// バージョンとサンプリングNのマップを設定する要素を解析します。
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>処理結果</returns>
		protected virtual bool ParseVersionList(XmlElement element)
		{
			string min = element.GetAttribute("minversion");
			string max = element.GetAttribute("maxversion");
			string maxN = element.GetAttribute("maxN");

			if(min.Equals("") || max.Equals("")|| maxN.Equals(""))
			{
				this.SetLastError (VT1ErrorCode.XmlDataError);
				return false;
			}

			try
			{
				// The three values are converted through util, which Parse creates, and any
				// conversion failure is reported as XmlDataError.
				int mx = this.util.Int32ParseHex(max);
				int mi = this.util.Int32ParseHex(min);
				int maxn = this.util.Int32ParseHex(maxN);

				((WaveSamplingVersionCheckLogicV2Impl)this.synthesisObject).AddSamplingNList(mi, mx, maxn);
			}
			catch
			{
				this.SetLastError (VT1ErrorCode.XmlDataError);
				return false;
			}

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
			// Example: errorCode 1 gives 1 + 402653184 + 66256896 = 468910081.
			return (errorCode + 402653184 + 66256896);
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
