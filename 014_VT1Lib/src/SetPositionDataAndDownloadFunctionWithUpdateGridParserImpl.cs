/*
 * Turns a loadfunc element into a SetPositionDataAndDownloadFunctionWithUpdateGridImpl and adds it
 * to the document under its keyname. That function pastes target-position IDs into a grid row,
 * downloads, and then runs two logic updates. Child elements configure it through registered
 * handlers: range sets up edit manager tables, downloadpermitgroup sets the allowed pid/sid pairs,
 * reflectsource sets the source control and reflecttarget sets the target IDs. After the children
 * are parsed, CheckSetLogic confirms the function is complete, and the same object is returned by
 * GetParseSynsesisObject.
 */
namespace VT1Lib
{
	using System;
	using System.Collections;
	using System.Xml;
	using MEXE02CommonLib;

	public class SetPositionDataAndDownloadFunctionWithUpdateGridParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;

		public SetPositionDataAndDownloadFunctionWithUpdateGridParserImpl()
		{
			this.parseElementTable.Add("rangeinfo", new ParseElement(this.ParseRangeInfo));
			this.parseElementTable.Add("range", new ParseElement(this.ParseRangeInfoParts));
			this.parseElementTable.Add("downloadpermitgroup", new ParseElement(this.ParseDownloadPermitGroup));
			this.parseElementTable.Add("reflectsource", new ParseElement(this.ParseReflectSource));
			this.parseElementTable.Add("reflecttarget", new ParseElement(this.ParseReflectTarget));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// The document must be set before Parse, because the function, its registration and
			// the own-station lookup all depend on it.
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			// Cleared at the start so that an earlier parse's error is not reported again.
			this.lastError = 0;
			if (element.Name != "loadfunc")
			{
				this.SetLastError(289);
				return false;
			}

			string keyName = element.GetAttribute("keyname");
			string viewMan = element.GetAttribute("viewman");
			if (keyName.Equals(string.Empty) || viewMan.Equals(string.Empty))
			{
				this.SetLastError(290);
				return false;
			}

			this.synthesisObject = new SetPositionDataAndDownloadFunctionWithUpdateGridImpl(this.doc, viewMan);

			// The function is registered before its children are parsed; if the document refuses
			// the keyname, the document's error code is passed on and no children are read.
			bool ret = this.doc.AddFunction(keyName, (IFunction)this.synthesisObject);       // ドキュメントにセットアップ情報を追加
			if (!ret)
			{
				this.lastError = ((ILastError)this.doc).LastError;
				return false;
			}

			// util is needed by the range and downloadpermitgroup handlers, so it is created
			// before base.Parse dispatches the children.
			this.util = new ParserUtil(this.doc);
			ret = base.Parse(element);
			if (ret == true)
			{
				// Checked only after a fully successful child parse; the function's own error code
				// is reported when the check fails.
				ret = ((IAddLogic)(IFunction)this.synthesisObject).CheckSetLogic();
				if (ret == false)
				{
					this.lastError = ((ILastError)(IFunction)this.synthesisObject).LastError;
				}
			}

			return ret;
		}

		/// <summary>
		/// reflectsource要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		public virtual bool ParseReflectSource(XmlElement element)
		{
			string control = element.GetAttribute("control");
			string rowfixation = element.GetAttribute("rowfixation");
			// The control attribute is required; when it is empty, error 290 is set.
			if (control.Equals(string.Empty))
			{
				this.SetLastError(290);
				return false;
			}

			((SetPositionDataAndDownloadFunctionWithUpdateGridImpl)this.synthesisObject).SetSourceControlName(control);
			return true;
		}

		/// <summary>
		/// reflecttarget要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>成功：true、失敗：false</returns>
		protected virtual bool ParseReflectTarget(XmlElement element)
		{
			string control = element.GetAttribute("control");
			string topid = element.GetAttribute("topid");
			string step = element.GetAttribute("step");
			string amount = element.GetAttribute("amount");
			int topIdInt;
			int stepInt;
			int amountInt;

			// Any non-integer topid, step or amount rejects the element with error 290.
			if (!int.TryParse(topid, out topIdInt) || !int.TryParse(step, out stepInt) || !int.TryParse(amount, out amountInt))
			{
				this.SetLastError(290);
				return false;
			}

			// Example: topid 10, step 1, amount 4 produce [10, 11, 12, 13]. Each entry is later
			// picked by the number typed in the source control.
			int[] ids = new int[amountInt];
			for (int i = 0; i < amountInt; i++)
			{
				ids[i] = topIdInt + (i * stepInt);
			}

			((SetPositionDataAndDownloadFunctionWithUpdateGridImpl)this.synthesisObject).SetTargetControlName(control, ids);
			return true;
		}

		/// <summary>
		/// データ通信線ファンクションを返す
		/// </summary>
		/// <returns>ファンクション</returns>
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		/// <summary>
		/// 上位派生ParserImpl派生クラスの任意の要素解析メソッド(rangeinfo)<br />
		/// rangeinfo要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>解析処理の成否(成功:true, 失敗:false)</returns>
		protected virtual bool ParseRangeInfo(XmlElement element)
		{
			// Re-entering base.Parse on rangeinfo passes its range children to ParseRangeInfoParts
			// through the handler table.
			return base.Parse(element);
		}

		/// <summary>
		/// 上位派生ParserImpl派生クラスの任意の要素解析メソッド(range)<br />
		/// rangeinfo内のrange要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>解析処理の成否(成功:true, 失敗:false)</returns>
		protected virtual bool ParseRangeInfoParts(XmlElement element)
		{
			// The utility's error is zeroed first so that only a failure from splitting editmans
			// below is detected.
			this.util.LastError = 0;
			string no = element.GetAttribute("no");
			if (no.Equals(string.Empty))
			{
				this.SetLastError(290);
				return false;
			}

			string[] emNames = this.util.MakeSeparatorArryAsString(element, "editmans");
			if (this.util.LastError != 0)
			{
				this.lastError = this.util.LastError;
				return false;
			}

			// Edit manager names are stored under the no value; on rejection, the function's error
			// code is copied.
			bool ret = ((DataCommunicationFunctionImpl)this.synthesisObject).AddEditManTable(no, emNames);
			if (!ret)
			{
				this.lastError = ((DataCommunicationFunctionImpl)this.synthesisObject).LastError;
			}

			return ret;
		}

		/// <summary>
		/// ファンクションManバーFunction定義上位派生ParserImpl派生クラスの
		//  任意の要素解析メソッド(downloadpermitgroup)<br />
		/// downloadpermitgroup要素を解析する
		/// </summary>
		/// <param name="element">解析する要素</param>
		/// <returns>解析処理の成否(成功:true, 失敗:false)</returns>
		protected virtual bool ParseDownloadPermitGroup(XmlElement element)
		{
			// 自局Pid、Sidをドキュメントから取得
			uint myPid = this.doc.GetSystem().Pid;
			// The own station's pid and sid are read once so that this pair can be kept out of the
			// permit list.
			uint mySid = this.doc.GetSystem().Sid;
			ArrayList list = new ArrayList();
			if (element.GetAttribute("datatbl").Equals(string.Empty))
			{
				this.SetLastError(290);
				return false;
			}

			string[] pidsids = this.util.MakeSeparatorArryAsString(element, "datatbl");

			try
			{
				// The first two datatbl entries must be dash ranges, pids first and sids second. A
				// missing entry, a leading dash or an unparsable bound ends in error 2562.
				if ((pidsids[0].IndexOf("-") > 0) && (pidsids[1].IndexOf("-") > 0))
				{
					string[] sPid = pidsids[0].Split('-');
					string[] sSid = pidsids[1].Split('-');
					uint min_pid = this.util.UInt32ParseHex(sPid[0]);
					uint max_pid = this.util.UInt32ParseHex(sPid[1]);
					uint min_sid = this.util.UInt32ParseHex(sSid[0]);
					uint max_sid = this.util.UInt32ParseHex(sSid[1]);
					// Builds the cross product of both ranges. Example: pid 3-4 with sid 0-1 gives
					// (3,0), (3,1), (4,0), (4,1), minus the own station's pair if present.
					for (uint pid = min_pid; pid <= max_pid; pid++)
					{
						for (uint sid = min_sid; sid <= max_sid; sid++)
						{
							Hashtable pidsid = new Hashtable();
							pidsid.Add("pid", pid);
							pidsid.Add("sid", sid);
							if ((pid != myPid) || (sid != mySid))
							{
								list.Add(pidsid);
							}
							// Leaving the loop at the maximum keeps a uint counter from
							// overflowing to zero when the maximum is UInt32.MaxValue.
							if (sid == max_sid) break;
						}
						if (pid == max_pid) break;
					}

					((DownloadFunctionImpl)(IFunction)this.synthesisObject).SetDownloadPermitTbl(list);
				}
				else
				{
					this.SetLastError(2562);
					return false;
				}

				return true;
			}
			catch
			{
				this.SetLastError(2562);
				return false;
			}
		}

		/// <summary>
		/// エラーコードを取得する
		/// </summary>
		/// <param name="errorCode">ErrorCode</param>
		/// <returns>エラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// Example: error 290 becomes 0x18000000 + 0x32E0000 + 290 = 0x1B2E0122.
			return errorCode + 0x18000000 + 0x32E0000;
		}

		/// <summary>
		/// 最終のエラーコードを設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
