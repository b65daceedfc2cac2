/*
 * Resource update logic that rewrites per-axis label and I/O texts in a resource manager according
 * to the model ID that each slave axis reports. Child elements first fill resourceTable through
 * AddResource, and Initialize then derives counts, ranges, per-axis command ids and name parts
 * from it. On first use, UpdateResource resolves the resource manager, the difference resource
 * manager and the protocol manager from the document. It then reads each axis's command response
 * and overwrites that axis's texts with the model's difference resource, or with the "Undefined"
 * resource when the ID has no difference entry. Axes whose two response words are both zero are
 * left untouched.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// UpdateIoResourceLogic の概要の説明です。
	/// </summary>
	public class UpdateIoResourceLogicImpl : IResourceData , ILastError , IUpdateResourceLogic
	{
		protected	IDocument				doc;

		protected	string					resManName;

		protected	string					diffResManName;

		/// <summary>
		/// Resolved and cached by UpdateResource from the names given to the constructor; the two
		/// fields below are handled the same way.
		/// </summary>
		protected	ResourceManager2		resMan;
		protected	DifferenceResourceManager diffResMan = null;
		protected	IProtocolManager		protMan;

		/// <summary>
		/// Filled by AddResource with one value per control name. Initialize reads string entries
		/// from it by fixed keys.
		/// </summary>
		protected	Hashtable				resourceTable = new Hashtable();

		/// <summary>
		/// Command names indexed by axis and filled by Initialize in axis order. UpdateResource
		/// reads indices 0 to maxAxis - 1.
		/// </summary>
		protected	ArrayList				commandTable = new ArrayList();

		protected	int						maxAxis = 0;

		/// <summary>
		/// Added to the axis index to form the hex prefix written in front of label text.
		/// </summary>
		protected	int						axisOffset = 0;

		protected	int						maxIoCount = 0;

		/// <summary>
		/// Number of axes sharing one control, computed as ControlIoCount / SlaveIoCount. It
		/// divides the axis index when axis numbers are formed.
		/// </summary>
		protected	int						maxAxisOfControl = 0;

		/// <summary>
		/// Inclusive group numbers parsed from a "min-max" string. The model-name and I/O range
		/// pairs below work the same way.
		/// </summary>
		protected	int						groupRangeMin = 0;
		protected	int						groupRangeMax = 0;

		protected	int						modelNameRangeMin = 0;
		protected	int						modelNameRangeMax = 0;

		protected	int						ioRangeMin = 0;
		protected	int						ioRangeMax = 0;

		/// <summary>
		/// Name parts that OverwriteResource combines with group, axis and label numbers to build
		/// resource keys.
		/// </summary>
		protected	string					baseGroupName;
		protected	string					baseGroupLabelName;
		protected	string					baseIoLabelName;
		protected	string					appendGroupName;
		protected	string					appendAxisName;

		protected	int						lastError = 0;
		public UpdateIoResourceLogicImpl(IDocument doc, string resManName, string diffResManName)
		{
			this.doc = doc;
			this.resManName = resManName;
			this.diffResManName = diffResManName;

		}

		#region IResource メンバ
		/// <summary>
		/// Rejects an empty name or a null resource, and also a name that was already added, each
		/// with its own error. The first value stored for a name is kept.
		/// </summary>
		public virtual bool AddResource(string controlName, object resource)
		{
			if(controlName.Equals("") || resource == null)
			{
				SetLastError(ErrorCodeTable.ERROR_PARSE_GRPNOTFOUND);
				return false;
			}

			if(resourceTable.ContainsKey(controlName))
			{
				SetLastError(ErrorCodeTable.ERROR_PARSE_DOUBLECON);
				return false;
			}
			resourceTable.Add(controlName, resource);
			return true;
		}

	    //////////////////////////////////////////////////////////
	    //	エラーコードの取得
	    //////////////////////////////////////////////////////////
	    public virtual int LastError
	    {
		    get { return lastError; }
	    }
		#endregion

		#region IResourceData メンバ
		//////////////////////////////////////////////////////////
		//  リソースを書き込み
		//////////////////////////////////////////////////////////
		public virtual	bool		UpdateResource()
		{
			// Each manager is looked up once and cached. A missing one fails with code 396, and
			// any managers after it stay unresolved until the next call.
			if(resMan == null)
			{
				resMan = (ResourceManager2)doc.GetProperty(resManName);
				if(resMan == null)
				{
					SetLastError(396);
					return false;
				}
			}

			if(diffResMan == null)
			{
				diffResMan = (DifferenceResourceManager)doc.GetProperty(diffResManName);
				if(diffResMan == null)
				{
					SetLastError(396);
					return false;
				}
			}


			if(protMan == null)
			{
				protMan	=	(IProtocolManager)doc.GetProperty("ProtocolManager");
				if(protMan == null)
				{
					SetLastError(396);
					return false;
				}

			}

			for(int i = 0; i < maxAxis; i++)
			{
				// commandTable must hold maxAxis entries, so Initialize has to run before
				// UpdateResource.
				ICommandData	commandData = protMan.GetCommandData((string)commandTable[i]);
				// Each response word is cut to 16 bits. The ID key is the two words as eight hex
				// digits; for example, 0x0012 and 0x0034 give "00120034".
				uint	data01 = (ushort) commandData.ResData23;
				uint	data02 = (ushort) commandData.ResData01;
				// When both words are zero the axis reports no ID, so its texts are left as they
				// are.
				if((data01 != 0)  || (data02 != 0))
				{
					string	idKey = data01.ToString("X4") + data02.ToString("X4");
					//  モデルID差分が存在する場合
					if(diffResMan.ContainsKey(idKey))
					{
						OverwriteModelResourceAll(i, idKey);
					}
					//  モデルID差分が存在しない場合
					else
					{
						OverwriteUnsupportedModelResource(i);
					}
				}
			}
			// Returns true once every axis is processed; the overwrite results are not consulted.
			return true;
		}





		//////////////////////////////////////////////////////////
		//	リソースの初期化
		//////////////////////////////////////////////////////////
		public virtual bool Initialize()
		{
			// A missing SlaveAxisCount converts from null to 0, so no axes are processed.
			maxAxis = Convert.ToInt32((string)resourceTable["SlaveAxisCount"]);
			axisOffset = 0;
			if(resourceTable.ContainsKey("SlaveAxisOffset"))
				axisOffset = Convert.ToInt32((string)resourceTable["SlaveAxisOffset"]);
			maxIoCount = Convert.ToInt32((string)resourceTable["SlaveIoCount"]);
			int	controlIoCount = Convert.ToInt32((string)resourceTable["ControlIoCount"]);
			// Integer division; for example, 16 / 8 = 2 axes per control. A SlaveIoCount that is 0
			// or missing throws DivideByZeroException.
			maxAxisOfControl = controlIoCount / maxIoCount;



			// Each range has the form "min-max"; for example, "1-4" gives 1 and 4, both inclusive
			// in the loops of OverwriteResource. A missing entry throws.
			string	[]strArray = ((string)resourceTable["GroupRange"]).Split('-');
			groupRangeMin = Convert.ToInt32(strArray[0]);
			groupRangeMax = Convert.ToInt32(strArray[1]);

			strArray = ((string)resourceTable["ModelNameRange"]).Split('-');
			modelNameRangeMin = Convert.ToInt32(strArray[0]);
			modelNameRangeMax = Convert.ToInt32(strArray[1]);

			strArray = ((string)resourceTable["IoRange"]).Split('-');
			ioRangeMin = Convert.ToInt32(strArray[0]);
			ioRangeMax = Convert.ToInt32(strArray[1]);

			for(int i = 0; i < maxAxis; i++)
			{
				// Keys run from Id0 to Id(maxAxis-1). An empty value fails and a missing one
				// throws on Equals; ids added before the failure stay in commandTable.
				string	command = (string)resourceTable["Id" + i];
				if(command.Equals(""))
				{
					SetLastError(ErrorCodeTable.ERROR_PARSE_DATAMANTYPE);
					return false;
				}
				commandTable.Add(command);
			}

			baseGroupName = (string)resourceTable["BaseGroupName"];
			baseGroupLabelName = (string)resourceTable["BaseGroupLabelName"];
			baseIoLabelName = (string)resourceTable["BaseIoLabelName"];
			appendGroupName = (string)resourceTable["AppendGroupName"];
			appendAxisName = (string)resourceTable["AppendAxisName"];

			return true;
		}

	
		protected	virtual bool OverwriteModelResourceAll(int axis, string idKey)
		{
			// The difference manager's table for this model ID supplies the source groups that
			// OverwriteResource reads.
			Hashtable	modelResource = diffResMan.GetModelResource(idKey);
			return OverwriteResource(axis, modelResource);
		}

		protected	virtual bool OverwriteUnsupportedModelResource(int axis)
		{
			// 未対過応ID用リソースについては、diffResManの"Undefined"と言うリソースを使用する。
			Hashtable	modelResource = (Hashtable)((ResourceManager)diffResMan).ResourceTable["Undefined"];
			// The overwrite result is not checked; this method returns true regardless.
			OverwriteResource(axis, modelResource);
			return true;
		}

		//////////////////////////////////////////////////////////
		//  モデル固有のリソースを書き込み
		//  axis : アドレス変更設定番号
		//  modelResource : モデル固定リソース
		//////////////////////////////////////////////////////////
		protected	virtual	bool OverwriteResource(int axis, Hashtable modelResource)
		{
			Hashtable	resTable = ((ResourceManager)resMan).ResourceTable;
			for(int groupCnt = groupRangeMin; groupCnt <= groupRangeMax; groupCnt++)
			{
				// The destination key is the base name, the group number and appendGroupName; the
				// source key below is the same without the suffix.
				string	appendedGroupName =   baseGroupName + groupCnt.ToString()
											+	appendGroupName;
				Hashtable	groupResource = (Hashtable)resTable[appendedGroupName];

				string	srcGroupName = baseGroupName + groupCnt.ToString();
				
				Hashtable	srcGroupResource = (Hashtable)modelResource[srcGroupName];
				// 軸番号の計算
				//  axis : 変更アドレスコマンド設定番号
				string	strAxisNo =   (axis / maxAxisOfControl + 1 + (groupCnt - 1) * maxAxis / maxAxisOfControl).ToString();

				// The axis number is axis / maxAxisOfControl + 1 + (groupCnt - 1) * maxAxis /
				// maxAxisOfControl. For example, maxAxis 8, maxAxisOfControl 2, axis 3 and group 2
				// give 1 + 1 + 4 = 6.
				string	modelGroupName	=   appendAxisName + strAxisNo
											+	baseGroupLabelName;

				string	modelIoName	=   appendAxisName + strAxisNo
										+	baseIoLabelName;

				// 差ID変更アドレスコマンドが誤動作したとき対処用
				int		retLabelOffset = (maxAxisOfControl - 1) * (axis % 2);
				// retLabelOffset is maxAxisOfControl - 1 for odd axes and 0 for even ones; for
				// example, axis 3 with 2 axes per control writes source label 5 as label 6.
				for(int labelCnt = modelNameRangeMin; labelCnt <= modelNameRangeMax; labelCnt++)
				{
					string	srcLabelName = baseGroupLabelName + labelCnt.ToString();
					if(srcGroupResource.ContainsKey(srcLabelName))
					{
						string	dstLabelName =	modelGroupName + (labelCnt + retLabelOffset).ToString();
						string	strData = (string)srcGroupResource[srcLabelName];
		
						// Non-empty text is prefixed with (axis + axisOffset) as at least one hex
						// digit and a colon; for example, axis 3 with offset 0 gives "3:". Empty
						// text stays empty.
						if(!strData.Equals(""))
							strData = (axis + axisOffset).ToString("X1") + ":" + strData;

						// A table entry keeps its other keys and only gets new Text. Otherwise the
						// string replaces the entry or creates it.
						if(groupResource[dstLabelName] is Hashtable)
							((Hashtable)(groupResource[dstLabelName]))["Text"] = strData;
						else
							groupResource[dstLabelName] = strData;
					}
				}
			
				// 差ID変更アドレスコマンドが誤動作したとき対処用
				int		retIOOffset = (maxAxisOfControl - 1) * maxIoCount * (axis % 2);
			
				// retIOOffset is (maxAxisOfControl - 1) * maxIoCount for odd axes; for example, 1
				// * 8 = 8, so an odd axis's I/O 2 is written as I/O 10. I/O text gets no axis
				// prefix.
				for(int ioCnt = ioRangeMin; ioCnt <= ioRangeMax; ioCnt++)
				{
					string	srcIoName = baseIoLabelName + ioCnt.ToString();
					if(srcGroupResource.ContainsKey(srcIoName))
					{ 
						string	dstIoName =	modelIoName + (ioCnt + retIOOffset).ToString();
						if(groupResource[dstIoName] is Hashtable)
							((Hashtable)(groupResource[dstIoName]))["Text"] = srcGroupResource[srcIoName];
						else
							groupResource[dstIoName] = srcGroupResource[srcIoName];
					}
				}
			}

			// Always true; a missing source or destination group throws NullReferenceException
			// instead.
			return true;
		}
		#endregion

		/// <summary>
		/// Same two-offset scheme as the other classes, with this class's own second offset.
		/// </summary>
		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	17629184;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
