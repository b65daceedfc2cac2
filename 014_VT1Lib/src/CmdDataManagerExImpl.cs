/*
 * Extends the command data manager with read-only accessors for per-axis data in the protocol
 * manager's RegisterExCommandData and IoExCommandData objects. Each getter resets lastError, looks
 * up the command data by key, takes the entry for one axis, and extracts one of five things: the
 * whole long value, a 32-bit slice, a 16-bit slice, a byte or a bit. Every getter returns -1 when
 * it cannot produce a value. Since -1 can also be real data, callers must check LastError to tell
 * the two apart. Codes 5745 and 5744 mark lookup and extraction failures and are offset by this
 * class's library id.
 */
using System;
using System.Text;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// データ管理拡張用ロジック処理インターフェースを実現したクラスです。
	/// </summary>
	/// <remarks>
	/// BaseDataManagerをベースに実装しています。初期化関数群と更新関数群やコントロールの搬送をはじめ
	/// コントロールに関わる全てのメソッドを取り扱います。
	/// </remarks>
	public class CmdDataManagerExImpl : CmdDataManagerImpl
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="doc">このビューマネージャが所属する文書のオブジェクトの参照</param>
		public CmdDataManagerExImpl(IDocument doc) : base(doc)
		{
		}

		/// <summary>
		/// 指定したコマンドデータの指定ユニットのデータ(Long型)を取得します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <returns>取得したデータ</returns>
		public long GetLongValue(string cmdKey, int axis)
		{
			long retVal = -1;
			lastError = 0;

			// Axis numbers 0 to 15 are accepted. An empty key or an axis outside that range
			// records 5745.
			if((cmdKey == "") || (axis < 0) || (axis > 15))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetLongValue関数-引数が不正です。
			}
			// A missing key and command data of another type both end in 5745 with a -1 result.
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if((cmdData == null) || (!(cmdData is RegisterExCommandData)))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetLongValue関数-引数が不正です。
			}
			else
			{
				try
				{
					RegisterExCommandData regExdata = (RegisterExCommandData)cmdData;
					// For an axis with a null entry, the command data's own LastError is copied,
					// without the library offset.
					if(regExdata[axis] != null)
					{
						//現在値がnullの場合もあり得る。
						retVal = ((RegisterExCommandData.RegisterExComData)regExdata[axis]).data;
					}
					else
					{
						lastError = ((CommandDataBase)regExdata).LastError;
					}
				}
				catch
				{
					// Any exception raised while reading, such as a failed cast, becomes 5744.
					SetLastError(5744);
					//VT1-5744 CmdDataManagerExImpl::GetLongValue関数-コマンドデータの取得に失敗しました
				}
			}
			
			return retVal;

		}

		/// <summary>
		/// 指定したコマンドデータの指定ユニットのデータ(Integer型指定)を取得します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="indexNo">取得する場所を0-3の4byteの番号で表現する。</param>
		/// <returns>取得したデータ</returns>
		public int GetValue(string cmdKey, int axis, int indexNo)
		{
			int retVal = -1;
			lastError = 0;

			// indexNo picks a 4-byte slice starting at indexNo*4. Values 0 to 2 pass the range
			// check.
			if((cmdKey == "") || (axis < 0) || (axis > 15) || (indexNo < 0) || (indexNo > 2))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetValue関数-引数が不正です。
			}
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if((cmdData == null) || (!(cmdData is RegisterExCommandData)))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetValue関数-引数が不正です。
			}
			else
			{
				try
				{
					RegisterExCommandData regExdata = (RegisterExCommandData)cmdData;
					if(regExdata[axis] != null)
					{
						//現在値がnullの場合もあり得る。
						retVal = BitConverter.ToInt32(BitConverter.GetBytes(((RegisterExCommandData.RegisterExComData)regExdata[axis]).data), indexNo*4);
					}
					else
					{
						lastError = ((CommandDataBase)regExdata).LastError;
					}
				}
				catch
				{
					SetLastError(5744);
					//VT1-5744 CmdDataManagerExImpl::GetValue関数-コマンドデータの取得に失敗しました
				}
			}
			
			return retVal;

		}

		/// <summary>
		/// 指定したコマンドデータの指定ユニットのデータ(Short型)を取得します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="indexNo">取得する場所を0-1の2byteの番号で表現する。</param>
		/// <returns>取得したデータ</returns>
		public int GetWord(string cmdKey, int axis, int indexNo)
		{
			int retVal = -1;
			lastError = 0;

			// indexNo picks a 2-byte slice starting at indexNo*2, and values 0 to 4 pass the range
			// check.
			if((cmdKey == "") || (axis < 0) || (axis > 15) || (indexNo < 0) || (indexNo > 4))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetWord関数-引数が不正です。
			}
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if((cmdData == null) || (!(cmdData is RegisterExCommandData)))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetWord関数-引数が不正です。
			}
			else
			{
				try
				{
					RegisterExCommandData regExdata = (RegisterExCommandData)cmdData;
					if(regExdata[axis] != null)
					{
						//現在値がnullの場合もあり得る。
						retVal = BitConverter.ToInt16(BitConverter.GetBytes(((RegisterExCommandData.RegisterExComData)regExdata[axis]).data), indexNo*2);
					}
					else
					{
						lastError = ((CommandDataBase)regExdata).LastError;
					}
				}
				catch
				{
					SetLastError(5744);
					//VT1-5744 CmdDataManagerExImpl::GetWord関数-コマンドデータの取得に失敗しました
				}
			}
			
			return retVal;

		}

		/// <summary>
		/// 指定したコマンドデータの指定ユニットのデータ(Byte型)を取得します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="indexNo">取得する場所を0-7の8byteの番号で表現する。</param>
		/// <returns>取得したデータ</returns>
		public int GetByte(string cmdKey, int axis, int indexNo)
		{
			int retVal = -1;
			lastError = 0;

			// Values 0 to 8 pass the range check. An index at or past the end of the byte array
			// throws IndexOutOfRangeException, which the catch turns into 5744.
			if((cmdKey == "") || (axis < 0) || (axis > 15) || (indexNo < 0) || (indexNo > 8))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetByte関数-引数が不正です。
			}
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if((cmdData == null) || (!(cmdData is RegisterExCommandData)))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetByte関数-引数が不正です。
			}
			else
			{
				try
				{
					RegisterExCommandData regExdata = (RegisterExCommandData)cmdData;
					if(regExdata[axis] != null)
					{
						//現在値がnullの場合もあり得る。
						retVal = BitConverter.GetBytes(((RegisterExCommandData.RegisterExComData)regExdata[axis]).data)[indexNo];
					}
					else
					{
						lastError = ((CommandDataBase)regExdata).LastError;
					}
				}
				catch
				{
					SetLastError(5744);
					//VT1-5744 CmdDataManagerExImpl::GetByte関数-コマンドデータの取得に失敗しました
				}
			}
			
			return retVal;

		}

		/// <summary>
		/// 指定したコマンドデータの指定ユニットのデータ(Bit型)を取得します。
		/// </summary>
		/// <param name="cmdKey">コマンドデータのキー名称</param>
		/// <param name="bitNo">取得する場所を0-1の2byte（16bit）の番号で表現する。</param>
		/// <returns>取得したデータ</returns>
		public int GetBit(string cmdKey, int axis, int bitNo)
		{
			int retVal = -1;
			lastError = 0;

			if((cmdKey == "") || (axis < 0) || (axis > 15) || (bitNo < 0) || (bitNo > 15))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetBit関数-引数が不正です。
			}
			// Unlike the other getters, this one needs IoExCommandData rather than
			// RegisterExCommandData.
			ICommandData cmdData = protMan.GetCommandData(cmdKey);

			//コマンドデータ取得に失敗時処理
			if((cmdData == null) || (!(cmdData is IoExCommandData)))
			{
				SetLastError(5745);
				//CmdDataManagerExImpl::GetBit関数-引数が不正です。
			}
			else
			{
				try
				{
					IoExCommandData ioExdata = (IoExCommandData)cmdData;
					if(ioExdata[axis] != null)
					{
						//現在値がnullの場合もあり得る。
						retVal = (int)((((IoExCommandData)ioExdata)[axis] >> bitNo) & 0x1);

					}
					else
					{
						lastError = ((CommandDataBase)ioExdata).LastError;
					}
				}
				catch
				{
					SetLastError(5744);
					//VT1-5744 CmdDataManagerExImpl::GetBit関数-コマンドデータの取得に失敗しました
				}
			}
			
			return retVal;

		}

		//指定したエトラエラーコードより、ライブラリ専用のエラーコードを生成する。
		private int GetLastError(int errorCode)
		{
			// 0x14C is wider than one byte, so 5745 becomes 0x18000000 + 0x014C0000 + 0x1671 =
			// 0x194C1671.
			int myLibId = 0x14C;
			return errorCode + (0x18<<24) + (myLibId << 16);
		}

		//指定したエトラエラーコードを、各ライブラリ専用のエラーNOの範囲に変換し、最終エラーNOとしてセットする
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
