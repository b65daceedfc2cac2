/*
 * Handles paramdata by generating ids instead of reading a list: amount ids starting at topid and
 * spaced by step. Each id is registered with the edit manager and the data manager, using the
 * command format stored earlier by a commandformat element.
 */
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class EditDataManager2ParserImpl : EditDataManagerParserImpl
	{
		public EditDataManager2ParserImpl()
		{
		}

		protected override bool ParseParamData(XmlElement element)
		{
			int[] gid = null;    // gidを作成
			try
			{
				int topid = util.Int32ParseHex(element.GetAttribute("topid"));
				int step = util.Int32ParseHex(element.GetAttribute("step"));
				int amount = util.Int32ParseHex(element.GetAttribute("amount"));

				// gid作成
				gid = new int[amount];
				// With topid 16, step 2 and amount 3 the ids are 16, 18 and 20. An amount of 0
				// adds nothing and returns true. A negative amount throws in the array allocation
				// and ends as 0x19340122.
				int tmp = topid;
				for (int i = 0; i < amount; i++)
				{
					gid[i] = tmp;
					tmp += step;
				}

				// 共通設定
				int defaultdata = util.Int32ParseHex(element.GetAttribute("default"));
				int min = util.Int32ParseHex(element.GetAttribute("min"));
				int max = util.Int32ParseHex(element.GetAttribute("max"));

				// データ管理へ登録、編集管理へのIDを一括登録
				foreach (int id in gid)
				{
					Data data = new Data(new DataCommandProtocolFormatterImpl(cmdsize, ressize),
						cmdheader, cmd, opt, resheader);
					// The cast to short keeps only the low 16 bits of the id.
					data.Gid = (short)id;
					data.Min = min;
					data.Max = max;
					data.Default = defaultdata;
					data.CmdData = defaultdata;

					((EditDataManagerImpl)synthesisObject).SetGid(id);

					// データ管理へ登録、
					// 重複チェックも行います
					bool ret = dataMan.AddData(data);
					// Returning here leaves the earlier ids registered, and the failing id has
					// already been passed to SetGid.
					if (!ret)
					{
						lastError = dataMan.LastError; // parseエラー用に設定する。
						return ret;
					}
				}
				return true;

			}
			catch
			{
				SetLastError(0x122);
				return false;
			}
		}



		private int GetLastError(int errorCode)
		{
			return errorCode + (int)0x18000000 + 0x1340000;
		}


		#region エラー管理
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}

		#endregion
	}
}
