/*
 * Compares source data with destination items by walking both lists in step. The destination
 * cursor advances only when a source item's Gid equals the current destination item's Gid. Each
 * matched pair whose values differ is recorded in cmpResultList. The method always returns true,
 * so differences appear only in that list.
 */
using System.Collections;

using VTCommonLib;

using MEXE02CommonLib;

namespace VT1Lib
{
	public class ComparesLogic2Impl : ComparesLogic
	{
		public ComparesLogic2Impl()
		{
		}

		public virtual bool Compares(Data[] srcDataList, ArrayList dstDataList)
		{
			int index = 0;

			// The list is replaced on every call, so results from an earlier comparison are
			// dropped.
			cmpResultList = new ArrayList();

			for(int i=0; i<srcDataList.Length; ++i)
			{
				DataItem dstData = (DataItem)(dstDataList[index]);
				int gid = dstData.Gid;

				if(srcDataList[i].Gid==gid)
				{
					int src, dst;

					src = srcDataList[i].GetValue();
					dst = dstData.Val;
					if(src!=dst)
					{
						VerifyResultItem resultItem = new VerifyResultItem(gid, src, dst);
						cmpResultList.Add(resultItem);
					}
					index++;
				}
			}

			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 39911424;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
