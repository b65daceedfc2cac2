/*
 * Variant of the I/O resource update logic that writes I/O entries into a separate tool-tip group
 * instead of into each destination group. Initialize reads the extra ToolTipGroupName entry and
 * then runs the base initialization. OverwriteResource writes labels as the base version does,
 * prefixing non-empty text with the hex axis number. It then copies I/O texts unchanged into the
 * tool-tip group under axis-numbered names.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UpdateIoResourceLogicExの概要の説明です。
	/// </summary>
	public class UpdateIoResourceLogicExImpl : UpdateIoResourceLogicImpl
	{
		protected string toolTipGroupName;

		public UpdateIoResourceLogicExImpl(IDocument doc, string resManName, string diffResManName) : base(doc, resManName, diffResManName)
		{
		}


		#region IResourceData メンバ
		//////////////////////////////////////////////////////////
		//	リソースの初期化
		//////////////////////////////////////////////////////////
		public override bool Initialize()
		{
			// Read before base.Initialize, so it is stored even if the base initialization then
			// fails. A missing entry leaves it null, and the tool-tip lookup in OverwriteResource
			// then throws on the null key.
			toolTipGroupName = (string)resourceTable["ToolTipGroupName"];

			return base.Initialize();
		}

	
		//////////////////////////////////////////////////////////
		//  モデル固有のリソースを書き込み
		//  axis : アドレス変更設定番号
		//  modelResource : モデル固定リソース
		//////////////////////////////////////////////////////////
		protected	override	bool OverwriteResource(int axis, Hashtable modelResource)
		{
			Hashtable	resTable = ((ResourceManager)resMan).ResourceTable;
			for(int groupCnt = groupRangeMin; groupCnt <= groupRangeMax; groupCnt++)
			{
				// The destination key is the base name, the group number and appendGroupName; for
				// example, "Io", 1 and "_A" give "Io1_A". The source group has no suffix.
				string	appendedGroupName =   baseGroupName + groupCnt.ToString()
											+	appendGroupName;
				Hashtable	groupResource = (Hashtable)resTable[appendedGroupName];

				string	srcGroupName = baseGroupName + groupCnt.ToString();
				
				Hashtable	srcGroupResource = (Hashtable)modelResource[srcGroupName];
				// 軸番号の計算
				//  axis : 変更アドレスコマンド設定番号
				string	strAxisNo =   (axis / maxAxisOfControl + 1 + (groupCnt - 1) * maxAxis / maxAxisOfControl).ToString();

				// For example, with maxAxis 8, maxAxisOfControl 2, axis 5 and group 1, the axis
				// number is 5 / 2 + 1 + 0 = 3. Two consecutive axes therefore share one number.
				string	modelGroupName	=   appendAxisName + strAxisNo
											+	baseGroupLabelName;

				string	modelIoName	=   appendAxisName + strAxisNo
										+	baseIoLabelName;

				// 差ID変更アドレスコマンドが誤動作したとき対処用
				int		retLabelOffset = (maxAxisOfControl - 1) * (axis % 2);
				// retLabelOffset is maxAxisOfControl - 1 for odd axes and 0 for even ones. With 2
				// axes per control, axis 5 writes source label 3 as label 4.
				for(int labelCnt = modelNameRangeMin; labelCnt <= modelNameRangeMax; labelCnt++)
				{
					string	srcLabelName = baseGroupLabelName + labelCnt.ToString();
					if(srcGroupResource.ContainsKey(srcLabelName))
					{
						string	dstLabelName =	modelGroupName + (labelCnt + retLabelOffset).ToString();
						string	strData = (string)srcGroupResource[srcLabelName];

						if(!strData.Equals(""))
							strData = (axis + axisOffset).ToString("X1") + ":" + strData;

						if(groupResource[dstLabelName] is Hashtable)
							((Hashtable)(groupResource[dstLabelName]))["Text"] = strData;
						else
							groupResource[dstLabelName] = strData;
					}
				}

				// The same tool-tip table is fetched and written for every group.
				Hashtable	toolTipGroupResource = (Hashtable)resTable[this.toolTipGroupName];

				// Odd axes are shifted by (maxAxisOfControl - 1) * maxIoCount. For example, 1 * 8
				// = 8, so an odd axis's I/O 1 is written as I/O 9.
				int		retIOOffset = (maxAxisOfControl - 1) * maxIoCount * (axis % 2);
			
				for(int ioCnt = ioRangeMin; ioCnt <= ioRangeMax; ioCnt++)
				{
					string	srcIoName = baseIoLabelName + ioCnt.ToString();
					if(srcGroupResource.ContainsKey(srcIoName))
					{ 
						string	dstIoName =	modelIoName + (ioCnt + retIOOffset).ToString();
						// I/O texts get no axis prefix, and the source value is stored as it is.
						if(toolTipGroupResource[dstIoName] is Hashtable)
							((Hashtable)(toolTipGroupResource[dstIoName]))["Text"] = srcGroupResource[srcIoName];
						else
							toolTipGroupResource[dstIoName] = srcGroupResource[srcIoName];
					}
				}
			}

			// Always true; a missing group throws instead.
			return true;
		}

		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	22020096;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
