/*
 * Variant of the I/O resource update logic that writes model-specific label text only, with no I/O
 * entries, and uses separate names for the source and destination groups. Initialize reads the
 * axis count, optional axis offset, group and model-name ranges, per-axis command ids and six name
 * parts from the resource table, and fixes maxAxisOfControl at 1. UpdateResource in the base class
 * then calls OverwriteResource per axis. That method copies each source label into the destination
 * group, prefixing non-empty text with the axis number in hex.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UpdateIoResourceLogic の概要の説明です。
	/// </summary>
	public class UpdateIoResourceLogicEx2Impl : UpdateIoResourceLogicImpl
	{
		protected	string				srcGroupName;
		protected	string				srcGroupLabelName;
		protected	string				dstGroupName;
		protected	string				dstGroupLabelName;
		protected	string				appendDstGroupName;
		protected	string 				appendDstAxisName;

		public UpdateIoResourceLogicEx2Impl(IDocument doc, string resManName, string diffResManName) : base(doc, resManName, diffResManName)
		{
		}


		#region IResourceData メンバ
		//////////////////////////////////////////////////////////
		//	リソースの初期化
		//////////////////////////////////////////////////////////
		public override bool Initialize()
		{
			// A missing SlaveAxisCount converts from null to 0, which leaves no axes. A
			// non-numeric value throws FormatException.
			maxAxis = Convert.ToInt32((string)resourceTable["SlaveAxisCount"]);
			axisOffset = 0;
			if(resourceTable.ContainsKey("SlaveAxisOffset"))
				axisOffset = Convert.ToInt32((string)resourceTable["SlaveAxisOffset"]);



			// Range strings have the form "min-max"; for example, "1-3" gives 1 and 3. A missing
			// entry, or one without a dash, throws.
			string	[]strArray = ((string)resourceTable["GroupRange"]).Split('-');
			groupRangeMin = Convert.ToInt32(strArray[0]);
			groupRangeMax = Convert.ToInt32(strArray[1]);

			strArray = ((string)resourceTable["ModelNameRange"]).Split('-');
			modelNameRangeMin = Convert.ToInt32(strArray[0]);
			modelNameRangeMax = Convert.ToInt32(strArray[1]);

			for(int i = 0; i < maxAxis; i++)
			{
				// Axis ids come from the entries Id0 to Id(maxAxis-1). An empty one fails with a
				// parse error; a missing one is null and throws on Equals.
				string	command = (string)resourceTable["Id" + i];
				if(command.Equals(""))
				{
					SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
					return false;
				}
				// commandTable is appended to and never cleared here, so calling Initialize again
				// adds the ids a second time.
				commandTable.Add(command);
			}

			srcGroupName = (string)resourceTable["SrcGroupName"];
			srcGroupLabelName = (string)resourceTable["SrcGroupLabelName"];
			dstGroupName = (string)resourceTable["DstGroupName"];
			dstGroupLabelName = (string)resourceTable["DstGroupLabelName"];
			appendDstGroupName  = (string)resourceTable["AppendDstGroupName"];
			appendDstAxisName  = (string)resourceTable["AppendDstAxisName"];



			// With one axis per control, the axis-number formula in OverwriteResource reduces to
			// axis + 1 + (group - 1) * maxAxis, and the label offset is always 0.
			maxAxisOfControl = 1;

			return true;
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
				// The destination key is dstGroupName, the group number and the append suffix; for
				// example, "Grp", 2 and "_X" give "Grp2_X". A group missing from the table gives
				// null, and the writes below then throw.
				string	dstGroupName =   this.dstGroupName + groupCnt.ToString()
									+	this.appendDstGroupName;
				Hashtable	groupResource = (Hashtable)resTable[dstGroupName];

				string	srcGroupName = this.srcGroupName + groupCnt.ToString();
				
				// The model resource is keyed by srcGroupName plus the group number, with no
				// suffix.
				Hashtable	srcGroupResource = (Hashtable)modelResource[srcGroupName];
				// 軸番号の計算
				//  axis : 変更アドレスコマンド設定番号
				string	strAxisNo =   (axis / maxAxisOfControl + 1 + (groupCnt - 1) * maxAxis / maxAxisOfControl).ToString();

				// For example, with maxAxis 4, axis 2 and group 2, the axis number is 2 + 1 + 4 =
				// 7. Axes are numbered from 1, and each group continues after the previous group's
				// maxAxis.
				string	modelGroupName	=   this.appendDstAxisName + strAxisNo
											+	this.dstGroupLabelName;
				// 差ID変更アドレスコマンドが誤動作したとき対処用
				int		retLabelOffset = (maxAxisOfControl - 1) * (axis % 2);
				// Label numbers keep their source value because retLabelOffset is 0 here. Only
				// labels present in the source group are written.
				for(int labelCnt = modelNameRangeMin; labelCnt <= modelNameRangeMax; labelCnt++)
				{
					string	srcLabelName = this.srcGroupLabelName + labelCnt.ToString();
					if(srcGroupResource.ContainsKey(srcLabelName))
					{
						string	dstLabelName =	modelGroupName + (labelCnt + retLabelOffset).ToString();
						string	strData = (string)srcGroupResource[srcLabelName];

						// Empty text is copied unchanged. Other text is prefixed with (axis +
						// axisOffset) in hex; for example, axis 2 with offset 8 gives "A:".
						if(!strData.Equals(""))
							strData = (axis + axisOffset).ToString("X1") + ":" + strData;

						// A destination entry that is itself a table has only its Text key
						// replaced. Otherwise the entry is set to the string, and added if it is
						// absent.
						if(groupResource[dstLabelName] is Hashtable)
							((Hashtable)(groupResource[dstLabelName]))["Text"] = strData;
						else
							groupResource[dstLabelName] = strData;
					}
				}

				
			}

			// Always true. A missing source group or destination group surfaces as an exception,
			// not as false.
			return true;
		}

		#endregion

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	22282240;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
