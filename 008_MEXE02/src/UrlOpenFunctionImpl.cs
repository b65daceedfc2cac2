/*
 * Opens a URL read from a text file. DoFunction scans the file set through SetFilePath for the
 * first line starting with URL= and starts a process on the rest of that line. Any failure shows
 * an error message built from firstMessage. Error codes can be remapped through AddSwapMessageCode
 * before the class base is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using MEXE02CommonLib;

namespace MEXE02
{
	// WIN109 URLオープンファンクション
	public class UrlOpenFunctionImpl : IFunction, IAddLogic, ILastError, ISwapMessageCode, IErrorMessageCode
	{
		// URLファイルへのフルパス
		private string urlFilePath;
		// 最終エラーコード
		private int lastError;
		/// <summary>
		/// Maps an original error code to the code actually reported; GetLastError consults it.
		/// </summary>
		private Dictionary<int, int> swapMessageCodeTable = new Dictionary<int,int>();
		/// <summary>
		/// Message code used when DoFunction fails; setting ErrorMessageCode replaces it.
		/// </summary>
		private int firstMessage = 3587;

		public UrlOpenFunctionImpl()
		{
		}
		
		// URLファイルへのフルパスを登録する
		public void SetFilePath(string filePath)
		{
			this.urlFilePath = filePath;
		}

		#region IFunction のメンバ
		public bool BreakOperation
		{
			get;
			set;
		}

		public bool DoFunction()
		{
			lastError = 0;

			bool ret;
			try
			{
				// ファイルからURLの文字列をとってくる
				string url = null;
				using (StreamReader sr = new StreamReader(urlFilePath))
				{
					// ストリームの最後まで処理する
					while(!sr.EndOfStream)
					{
						string str = sr.ReadLine();
						if(str.StartsWith("URL="))
						{
							// Example: the line URL=page.html yields page.html, and no later URL=
							// line is read.
							url = str.Substring("URL=".Length);
							break;  // break ループ終了
						}
					}
					sr.Close();
				}

				ProcessStartInfo si = new ProcessStartInfo(url);
				Process p = new Process();
				p.StartInfo = si;
				p.Start();
				ret = true;
			}
			catch(Exception e)			
			{
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(firstMessage), e.Message, MessageBoxButtons.OK);
				ret = false;
			}

			return ret;
		}

		public bool CheckSetLogic()
		{
			return true;
		}
		#endregion
		#region IAddLogic のメンバ
		public bool AddLogic(string key, object o)
		{
			 // This function takes no logic, so every call fails with code 800.
			 SetLastError(800);          
			 return false;
		}
		#endregion
		
		#region ILastError のメンバ
		public int LastError
		{
			get
			{
				return lastError;
			}	
		}
	    #endregion
		#region other
		private int GetLastError(int errorCode)
		{
			int newCode = 0;
			if(!swapMessageCodeTable.TryGetValue(errorCode, out newCode))
			{
				newCode = errorCode;
			}
			// Example: with 3587 swapped to 3600, GetLastError(3587) returns 0x4560000 + 3600; an
			// unmapped code is added unchanged.
			return 0x4000000 + 0x560000 + newCode;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion

		#region IErrorMessageCode のメンバ
		public int ErrorMessageCode
		{
			set
			{
				firstMessage = value;
			}
		}
		#endregion

		#region ISwapMessageCode のメンバ
		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			if(swapMessageCodeTable.ContainsKey(orgCode))
			{
				SetLastError(295);
				return false;
			}
			swapMessageCodeTable.Add(orgCode, newCode);
			return true;
		}
		#endregion
	}
}
