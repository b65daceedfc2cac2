/*
 * A command data manager that reads and writes the protocol manager's command data objects,
 * addressed by key. Each Set method changes the outgoing CmdData value, either whole or by word,
 * byte or bit, and then sends it through WriteCmd. Each Get method reads the received ResData
 * value in the same units and sends nothing. On failure getters return -1 and setters return
 * false, with the reason in lastError, which every public method resets on entry.
 */
using System;
using System.Text;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdDataManagerParserImpl用の実装クラスです。
	/// </summary>
	/// <remarks>
	/// BaseDataManagerをベースに実装しています。初期化関数群と更新関数群やコントロールの搬送をはじめ
	/// コントロールに関わる全てのメソッドを取り扱います。
	/// </remarks>
	public class CmdDataManagerImpl : BasicDataManager
	{
		//
		//メソッド
		//
		
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="doc">このビューマネージャが所属する文書のオブジェクトの参照</param>
		public CmdDataManagerImpl(IDocument doc) : base(doc)
		{
		}

		
		/// <summary>
		/// データをコマンドにセットし、送信まで行います。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="val">コマンドデータのキー名称対応の値</param>
		/// <returns>処理の成否</returns>
		public virtual bool SetValue(string cmdKey, int val)
		{
			bool breturn = false;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
				//CmdDataManagerParserImpl−コマンドをセットできませんでした
			}
			else
			{
				// The whole outgoing value is replaced before the write. If WriteCmd fails, the
				// new value stays in CmdData.
				cmdData.CmdData = val;
				breturn = this.WriteCmd(cmdKey);
			}
			return breturn;
		}

		/// <summary>
		/// コマンドデータを返します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <returns>処理の成否</returns>
		public virtual int GetValue(string cmdKey)
		{
			int retVal = -1;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
			}
			else
			{
				// The received value is returned as is. A -1 response can only be told apart from
				// a missing key by checking LastError.
				retVal = cmdData.ResData;
			}
			
			return retVal;

		}

		/// <summary>
		/// 指定したコマンドデータの指定ワード位置にデータをセットし、送信まで行います。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="wordNo">セットする場所を0-1のワードの番号で表現する。</param>
		/// <param name="val">コマンドデータのキー名称対応の値</param>
		/// <returns>処理の成否</returns>
		public virtual bool SetWord(string cmdKey, int wordNo, int val)
		{
			bool breturn = false;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
				//CmdDataManagerParserImpl−コマンドをセットできませんでした
			}
			else
			{
				try
				{
					// wordNo 0 writes CmdData01 and 1 writes CmdData23. Convert.ToInt16 throws for
					// values outside -32768 to 32767, and the catch records 5744 before anything
					// is sent.
					if(wordNo == 0)
					{
						cmdData.CmdData01 = Convert.ToInt16(val);
					}
					else if(wordNo == 1)
					{
						cmdData.CmdData23 = Convert.ToInt16(val);
					}
					else
					{
						SetLastError(5744);
					}
					breturn = this.WriteCmd(cmdKey);
				}
				catch
				{
					//CmdDataManagerParserImpl−コマンドをセットできませんでした
					SetLastError(5744);
				}
			}
			return breturn;
		}

		/// <summary>
		/// 指定したコマンドデータの指定ワード位置のデータを返します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="wordNo">取得する場所を0-1のワードの番号で表現する。</param>
		/// <returns>処理の成否</returns>
		public virtual int GetWord(string cmdKey, int wordNo)
		{
			int retVal = -1;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
			}
			else
			{
				try
				{
					// wordNo 0 reads ResData01 and 1 reads ResData23.
					if(wordNo == 0)
					{
						retVal = Convert.ToInt32(cmdData.ResData01);
					}
					else if(wordNo == 1)
					{
						retVal = Convert.ToInt32(cmdData.ResData23);
					}
					else
					{
						SetLastError(5744);
					}
				}
				catch
				{
					SetLastError(5744);
				}
			}
			
			return retVal;

		}

		/// <summary>
		/// 指定したコマンドデータの指定バイト位置にデータをセットし、送信まで行います。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="byteNo">セットする場所を0-3のバイトの番号で表現する。</param>
		/// <param name="val">コマンドデータのキー名称対応の値</param>
		/// <returns>処理の成否</returns>
		public virtual bool SetByte(string cmdKey, int byteNo, int val)
		{
			bool breturn = false;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
				//CmdDataManagerParserImpl−コマンドをセットできませんでした
			}
			else
			{
				try
				{
					// The outgoing value is split into bytes, one byte is replaced, and the bytes
					// are joined back with ToInt32 from offset 0. On a little-endian machine,
					// CmdData 0x11223344 with byteNo 0 and val 0x55 becomes 0x11223355.
					byte[] tmpByte = BitConverter.GetBytes(cmdData.CmdData);
					sbyte[] tmpS = new sbyte[tmpByte.Length];
					for(int i = 0; i < tmpByte.Length; i++)
					{
						tmpS[i] = (sbyte)tmpByte[i];
					}
					// Convert.ToSByte accepts only -128 to 127, so val 200 throws and records 5744
					// without sending, while -1 stores 0xFF. A byteNo outside 0 to 3 also throws
					// and records 5744.
					sbyte sVal = Convert.ToSByte(val);
					tmpS[byteNo] = sVal;
					for(int i = 0; i < tmpS.Length; i++)
					{
						tmpByte[i] = (byte)tmpS[i];
					}
					cmdData.CmdData = BitConverter.ToInt32(tmpByte, 0);
					breturn = this.WriteCmd(cmdKey);
				}
				catch
				{
					//CmdDataManagerParserImpl−コマンドをセットできませんでした
					SetLastError(5744);
				}
			}
			return breturn;
		}

		/// <summary>
		/// 指定したコマンドデータの指定バイト位置にデータを返します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="byteNo">取得する場所を0-3のワードの番号で表現する。</param>
		/// <returns>処理の成否</returns>
		public virtual int GetByte(string cmdKey, int byteNo)
		{
			int retVal = -1;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
			}
			else
			{
				try
				{
					// Bytes are read as signed. On a little-endian machine, ResData 0x000080FF
					// gives -1 for byteNo 0 and -128 for byteNo 1, and that -1 equals the failure
					// result.
					byte[] tmpByte = BitConverter.GetBytes(cmdData.ResData);
					sbyte[] tmpS = new sbyte[tmpByte.Length];
					for(int i = 0; i < tmpByte.Length; i++)
					{
						tmpS[i] = (sbyte)tmpByte[i];
					}
					retVal = Convert.ToInt32(tmpS[byteNo]);
				}
				catch
				{
					SetLastError(5744);
				}
			}
			return retVal;
		}

		/// <summary>
		/// 指定したコマンドデータの指定ビット位置にデータをセットし、送信まで行います。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="bitNo">セットする場所を0-31のビットの番号で表現する。</param>
		/// <param name="val">コマンドデータのキー名称対応の値</param>
		/// <returns>処理の成否</returns>
		public virtual bool SetBit(string cmdKey, int bitNo, int val)
		{
			bool breturn = false;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
				//CmdDataManagerParserImpl−コマンドをセットできませんでした
			}
			else
			{
				try
				{
					int tmpBit = cmdData.CmdData;
					// Only a bit that differs from val is toggled with XOR and sent, so CmdData
					// 0b0100 with bitNo 2 and val 0 becomes 0b0000. If the bit already equals val,
					// nothing is sent and the result is true. C# uses only the low five bits of a
					// shift count, so bitNo 33 acts on bit 1.
					if(((tmpBit >> bitNo) & 0x1) != val)
					{
						//0と1が異なる場合のみ処理を行う
						int bHex = 1 << bitNo;
						tmpBit = tmpBit ^ bHex;
						cmdData.CmdData = tmpBit;
						breturn = this.WriteCmd(cmdKey);
						if(!breturn)
						{
							//送信に失敗したら送信前の値に戻しておく
							tmpBit = tmpBit ^ bHex;
							cmdData.CmdData = tmpBit;
						}
					}
					else
					{
						breturn = true ;
					}
				}
				catch
				{
					//CmdDataManagerParserImpl−コマンドをセットできませんでした
					SetLastError(5744);
				}
			}
			return breturn;
		}

		/// <summary>
		/// 指定したコマンドデータの指定ビット位置のデータを返します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="bitNo">取得する場所を0-31のワードの番号で表現する。</param>
		/// <returns>処理の成否</returns>
		public virtual int GetBit(string cmdKey, int bitNo)
		{
			int retVal = -1;
			lastError = 0;
			
			//コマンドデータオブジェクトを参照
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if(cmdData == null)
			{
				SetLastError(5745);
			}
			else
			{
				try
				{
					// Reads ResData, not the CmdData value that SetBit changes. The & 1 keeps a
					// single bit after the arithmetic shift, so bit 31 still yields 0 or 1.
					retVal = (cmdData.ResData >> bitNo) & 0x1;
				}
				catch
				{
					SetLastError(5744);
				}
			}
			return retVal;
		}

		/// <summary>
		/// コマンドデータを送信します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <returns>処理の成否</returns>
		protected virtual bool WriteCmd(string cmdKey)
		{
			// Write returns 0 on success. Any other value is stored unchanged as lastError,
			// without the library offset.
			int brtn = protMan.Write(cmdKey);
			if(brtn != 0)
			{
				lastError = brtn;
				return false;
			}
			return true;
		}	
		

		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			int myLibId = 0x0F;
			// 0x0F fits in one byte, so 5745 becomes 0x18000000 + 0x000F0000 + 0x1671 =
			// 0x180F1671.
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
