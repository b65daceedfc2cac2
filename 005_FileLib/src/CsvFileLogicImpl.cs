/*
 * Writes the cell data of named edit views into one text file. CsvFileLogicParserImpl fills in the
 * encoding name, the view manager names and the view titles. SaveFile walks the names and titles
 * in step and looks up each manager through the document's "EditViewListManager" property or
 * through the document itself. It puts the matching title in front of that manager's cell list and
 * passes each entry through ConvertUtil.ConvertListSeparatorCode. Each entry becomes one line,
 * with a blank line after each manager. The text is built in memory with the configured encoding
 * and then handed to WriteData with the target stream.
 */
using System;
using MEXE02CommonLib;
using System.IO;
using System.Collections;
using System.Text;

namespace FileLib {
	/// <summary>
	/// CSVファイル処理の本体
	/// </summary>
	public class CsvFileLogicImpl : FileLogicImpl{
		/// <summary>
		/// SaveFile passes this name to Encoding.GetEncoding, so an unknown name makes the save
		/// fail there rather than when the name is registered.
		/// </summary>
		protected string encodingCode = "";
		protected IDocument doc;
		protected EditViewListManager editViewListMan;
		/// <summary>
		/// Names and titles are paired by position: the n-th title heads the block of the n-th
		/// manager, so both lists must be filled in the same order.
		/// </summary>
		protected ArrayList viewManNameList = new ArrayList();
		protected ArrayList viewTitleList = new ArrayList();

		public CsvFileLogicImpl(IDocument doc) {
			this.doc = doc;
		}

		/// <summary>
		/// コードタイプを登録する
		/// </summary>
		/// <param name="encodingCode"></param>
		public void AddEncodingCode(string encodingCode) {
			this.encodingCode = encodingCode;
		}

		/// <summary>
		/// ビューマネージャ名を登録する
		/// </summary>
		/// <param name="viewManName"></param>
		/// <returns></returns>
		public bool AddViewManName(string viewManName) {
			// A duplicate is refused with 833 plus this class's offset, so each manager name
			// appears at most once in a save.
			if(viewManNameList.Contains(viewManName)) {
				SetLastError(833);
				return false;
			}
			viewManNameList.Add(viewManName);
			return true;
		}
		
		/// <summary>
		/// ビュー名を登録する
		/// </summary>
		/// <param name="viewTitle"></param>
		/// <returns></returns>
		public bool AddViewTitle(string viewTitle) {
			// Titles are also kept unique; a repeated title fails with the same code as a repeated
			// manager name.
			if(viewTitleList.Contains(viewTitle)) {
				SetLastError(833);
				return false;
			}
			viewTitleList.Add(viewTitle);
			return true;
		}
		/// <summary>
		/// ファイルを開く
		/// </summary>
		/// <param name="fs"></param>
		/// <returns></returns>
		public override bool OpenFile(IDocument doc,FileStream fs) {
			return false;
		}

		/// <summary>
		/// ファイルを保存する
		/// </summary>
		/// <param name="fs"></param>
		/// <returns></returns>
		public override bool SaveFile(FileStream fs) {

			StreamWriter w = null;
			MemoryStream ms = null;
			ArrayList strArray = new ArrayList();

			// The list manager is fetched on the first save and cached. If the property is absent,
			// each manager is fetched from the document instead.
			if(editViewListMan == null) {
				editViewListMan = (EditViewListManager)doc.GetProperty("EditViewListManager");
			}

			try {
				IEnumerator viewManEnumerator = viewManNameList.GetEnumerator();
				IEnumerator viewTitleEnumerator = viewTitleList.GetEnumerator();
				while(viewManEnumerator.MoveNext()) {
					// The title enumerator is advanced together with the manager enumerator so
					// that Current refers to the same position in both lists.
					viewTitleEnumerator.MoveNext();
					object o = viewManEnumerator.Current;
					if(o is String) {
						IEditViewManager man = null;
						if(editViewListMan != null) {
							man =  editViewListMan.GetEditViewManager((string)o);
						} else {
							man = (IEditViewManager)doc.GetViewManager((string)o);
						}
						if(man != null) {

							ArrayList list = man.GetCellDatas();
							// A null cell list stops the whole save and takes over the manager's
							// own error code.
							if(list == null) {
								lastError = ((ILastError)man).LastError;
								return false;
							}
							string viewTitle = (string)viewTitleEnumerator.Current;
							// The title becomes the first line of this manager's block.
							list.Insert(0,viewTitle);
							foreach(string str1 in list){
								String str2 = ConvertUtil.ConvertListSeparatorCode(str1);
								strArray.Add(str2);
							}
						}
					}
					// This null is added even when no manager was found, so every listed name
					// produces a blank separator line; writing null outputs nothing before the
					// newline.
					strArray.Add(null);
				}

				ms = new MemoryStream();
				Encoding cd = Encoding.GetEncoding(encodingCode);
				w = new StreamWriter(ms,cd);
				foreach(string str in strArray) {
					w.Write(str);
					w.WriteLine();
				}

				// Flushing the writer pushes the encoded bytes into ms before WriteData reads from
				// it.
				w.Flush();
				ms.Flush();

				if(!WriteData(ms,fs)) {
					return false;
				}
				return true;				
			} catch {
				// Any exception, including one from an unknown encoding name, is reported as 2753
				// + 671088640.
				SetLastError(2753);
				return false;
			} finally {
				if(w != null) {
					w.Close();
					w = null;
				}
				if(ms != null) {
					ms.Close();
					ms = null;
				}
			}
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			return errorCode  + 671088640;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
