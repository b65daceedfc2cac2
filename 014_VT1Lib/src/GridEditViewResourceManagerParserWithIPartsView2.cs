/*
 * Turns a grid resource element of the XML definition into a
 * GridEditViewResourceManagerWithIPartsView2 and registers it in the document under the element's
 * keyname attribute. SetDocument must run before Parse, because Parse stores the result through
 * doc and builds its ParserUtil from it. Parse creates the result object, and base.Parse then
 * handles the element, using the handlers the constructor registers under the names gridres,
 * context and contextitem. Those handlers write into synthesisObject, and contextitem entries
 * gather in contextItemTbl until a context element hands the table over. Failures are reported as
 * a code in lastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class GridEditViewResourceManagerParserWithIPartsView2:IPartsView2ResourceManagerBaseParserImpl, MEXE02CommonLib.IDocumentSetter
	{
		/// <summary>
		/// ドキュメント情報
		/// </summary>
		protected IDocument doc;

		/// <summary>
		/// コンテキストメニュー情報
		/// </summary>
		System.Collections.Hashtable contextItemTbl = new System.Collections.Hashtable();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GridEditViewResourceManagerParserWithIPartsView2():base()
		{
			// 解析要素の登録
			parseElementTable.Add("gridres", new ParseElement(this.ParseGridRes));

			// パーツ可変書式の定義情報
			this.parseElementTable.Add("context", new ParseElement(this.ParseContext));
			this.parseElementTable.Add("contextitem", new ParseElement(this.ParseContextItem));
		}

		/// <summary>
		/// ドキュメント情報設定
		/// </summary>
		/// <param name="doc">ドキュメント情報</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// Parsing relies on the root path copied here from the document.
			this.xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// グリッド（部品保持）情報部の解析
		/// </summary>
		/// <param name="element">解析要素</param>
		/// <returns>解析結果
		///     true     ：パーツの解析成功
		///     false    ：パーツの解析失敗</returns>
		public override bool Parse(XmlElement element)
		{
			// Clears the code left by an earlier call, so a success never reports an old error.
			lastError = 0;

			// keyname属性は、保持するObjectのキー名で固定
			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError((int)SystemMessageID.NG_PARA2ERR);
				return false;
			}

			// The object is created before it is stored in the document, so the gridres and
			// context handlers can cast synthesisObject to this type.
			synthesisObject = new GridEditViewResourceManagerWithIPartsView2();

			// 設定
			bool res = doc.SetProperty(
				keyname,
				synthesisObject);
			if (res == false)
			{
				// On failure the document's own error code is passed on, not one from
				// SetLastError.
				lastError = ((ILastError)doc).LastError;
				return res;
			}

			// 解析共通処理
			util = new ParserUtil(doc);

			// 基底クラスより屑拾い
			res = base.Parse(element);

			return res;
		}

		/// <summary>
		/// 解析結果のObjectの取得
		/// </summary>
		/// <returns>解析結果のObject</returns>
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		/// <summary>
		/// グリッドの見た目の情報の解析
		/// </summary>
		/// <param name="element">解析要素</param>
		/// <returns>解析結果
		///     true     :解析成功
		///     false    :解析失敗</returns>
		protected virtual bool ParseGridRes(XmlElement element)
		{
			// The eight attributes form independent settings; each is applied only when it is
			// non-empty, and an absent attribute reads as "".
			string fixedRow		= element.GetAttribute("fixedrow");		// 固定行
			string fixedCol		= element.GetAttribute("fixedcol");		// 固定列
			string rowTips		= element.GetAttribute("rowtips");		// スタンプ行
			string colTips		= element.GetAttribute("coltips");		// スタンプ列
			string fixedRows	= element.GetAttribute("fixedrows");	// 手入力用固定行
			string fixedCols	= element.GetAttribute("fixedcols");	// 手入力用固定列
			string rows			= element.GetAttribute("rows");			// 一括指定用行
			string cols			= element.GetAttribute("cols");			// 一括指定用列
			string visible		= element.GetAttribute("visible");		// スタンプ行スタンプ列の両方で利用

			// visible is not in this test, so an element that has only visible is rejected with
			// NG_PARA2ERR.
			if (fixedRow.Equals("") &&
				fixedCol.Equals("") &&
				rowTips.Equals("") &&
				colTips.Equals("") &&
				fixedRows.Equals("") &&
				fixedCols.Equals("") &&
				rows.Equals("") &&
				cols.Equals(""))
			{
				SetLastError((int)SystemMessageID.NG_PARA2ERR);
				return false;
			}

			GridEditViewResourceManagerWithIPartsView2 grEditVwRes = (GridEditViewResourceManagerWithIPartsView2)synthesisObject;

			bool addRet = true;
			// visible applies to both fixedrow and fixedcol; Convert.ToBoolean takes "true" or
			// "false" in any letter case, and "false" also lists the name as hidden.
			if (fixedRow!="")						// 固定行
			{
				if(visible=="")
				{
					addRet = grEditVwRes.AddFixedRow(fixedRow);
				}
				else
				{
					bool vis = System.Convert.ToBoolean(visible);
					addRet = grEditVwRes.AddFixedRow(fixedRow,vis);
				}
			}
			// Every later step runs only while addRet is true, so the first failure skips all
			// remaining settings.
			if (addRet && fixedCol!="")							// 固定列	
			{
				if(visible=="")
				{
					addRet = grEditVwRes.AddFixedCol(fixedCol);
				}
				else
				{
					bool vis = System.Convert.ToBoolean(visible);
					addRet = grEditVwRes.AddFixedCol(fixedCol,vis);
				}
			}
			if (addRet && rowTips != "")							// スタンプ行
			{
				addRet = grEditVwRes.AddRowTips(util.ConvertDecimalPoint(rowTips));
			}
			if (addRet && colTips != "")							// スタンプ列
			{
				addRet = grEditVwRes.AddColTips(util.ConvertDecimalPoint(colTips));
			}
			// A name prefix and a range together give numbered names: fixedrows="R" with
			// rows="1-3" adds R1, R2 and R3. If the start exceeds the end, nothing is added and
			// addRet stays true.
			if (addRet && fixedRows != "" && rows != "")			// 手入力用固定行<指定
			{
				int[] rowArr = MakeArray(rows);
				if(rowArr == null)
				{
					addRet = false;
				}
				else
				{
					for(int i=rowArr[0];i<=rowArr[1];i++)
					{
						string fixRow = fixedRows + i.ToString();

						addRet = grEditVwRes.AddFixedRow(fixRow);
						if(addRet==false)
						{
							break;
						}
					}
				}
			}
			if (addRet && fixedCols !="" && cols !="")			// 手入力用固定列<指定
			{
				int[] colArr = MakeArray(cols);
				if(colArr == null)
				{
					addRet = false;
				}
				else
				{
					for(int i=colArr[0];i<=colArr[1];i++)
					{
						string fixCol = fixedCols + i.ToString();

						addRet = grEditVwRes.AddFixedCol(fixCol);
						if(addRet==false)
						{
							break;
						}
					}
				}
			}

			// Any failure, including a bad range from MakeArray, ends as NG_GRIDLINE, which
			// replaces the code MakeArray set.
			if (addRet == false)
			{
				SetLastError((int)SystemMessageID.NG_GRIDLINE);
			}

			return addRet;
		}

		/// <summary>
		/// 保持部品書式 コンテキストメニュー書式の解析
		/// </summary>
		/// <param name="element">解析要素</param>
		/// <returns>解析結果
		///     true     ：解析成功
		///     false    ：解析失敗</returns>
		protected virtual bool ParseContext(XmlElement element)
		{
			string id = element.GetAttribute("name");
			if (id.Equals(""))
			{
				SetLastError((int)SystemMessageID.NG_PARA2ERR);
				return false;
			}
			// base.Parse runs before the table is handed over, so contextitem entries it routes to
			// ParseContextItem are already collected.
			base.Parse(element);
			// The shown SetContextTable keeps the reference it receives, so this one Hashtable
			// stays shared with the result object.
			bool ret = ((GridEditViewResourceManagerWithIPartsView2)synthesisObject).SetContextTable(id, contextItemTbl);
			if (ret == false)
			{
				lastError = ((ILastError)synthesisObject).LastError;
			}

			return ret;
		}

		/// <summary>
		/// 保持部品書式 コンテキストアイテム書式の解析
		/// </summary>
		/// <param name="element">解析要素</param>
		/// <returns>解析結果
		///     true     ：解析成功
		///     false    ：解析失敗</returns>
		protected virtual bool ParseContextItem(XmlElement element)
		{
			string id			= element.GetAttribute("name");
			string strTableName = element.GetAttribute("text");
			if (id.Equals("") || strTableName.Equals(""))
			{
				SetLastError((int)SystemMessageID.NG_PARA2ERR);
				return false;
			}

			// If found the item already, do nothing.
			if (contextItemTbl.Contains(id)==true)
			{
				// A repeated name fails without setting lastError; the first text for that name is
				// kept.
				return false;
			}

			contextItemTbl.Add(id, strTableName);

			return true;
		}

		/// <summary>
		/// xxx-yyyのようなカタチの-で分割して数値配列に格納する
		/// </summary>
		/// <param name="data">分割したい文字列</param>
		/// <returns>[0]=xxx,[1]=yyy</returns>
		protected virtual int[] MakeArray(string data)
		{
			try
			{
				// "3-5" gives {3,5}; "5", "1-2-3" and "-1-3" do not split into exactly two parts
				// and return null with NG_PARA2ERR.
				string[] array = data.Split('-');
				if(array.Length != 2)
				{
					SetLastError((int)SystemMessageID.NG_PARA2ERR);
					return null;
				}
				// Text that is not a number, or an empty part such as in "3-", makes
				// Convert.ToInt32 throw, and the catch returns null with NG_BADFORMAT.
				int st = System.Convert.ToInt32(array[0]);
				int ed = System.Convert.ToInt32(array[1]);

				return new int[2]{st,ed};
			}
			catch
			{
				SetLastError((int)SystemMessageID.NG_BADFORMAT);
				return null;

			}
		}

		int GetLastError(int errorCode)
		{
			// The stored code is the message ID plus two fixed SystemErrorCode offsets.
			return (errorCode + (int)(SystemErrorCode.CMANFILE_FILE2STORE) + (int)(SystemErrorCode.CM_PARSEXMLFILE));
		}

		void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
