/*
 * Builds and decodes fixed-layout command frames for Data items. Byte 0 carries the header ORed
 * with the axis number, byte 1 the command code, byte 2 the option, bytes 3 to 6 the four value
 * bytes, and byte 7 a check value from CalcBcc. Write frames carry the value and set the top bit
 * of byte 1, while read frames send zero data. ErrorResponse checks a reply and maps the upper
 * nibble of byte 1 through resCodeTable, and ProcessResponse copies bytes 3 to 6 back into the
 * item.
 */
using System;
using System.Runtime.InteropServices;
using MEXE02CommonLib;
using VTCommonLib;


namespace VTCommonLib
{
	///////////////////////////////////////////////////////////////////////////
	///<summary>
	/// データコマンドを認識する教示用命令フォーマットクラス
	///</summary>
	///////////////////////////////////////////////////////////////////////////
	public class DataCommandProtocolFormatterImpl : CommandProtocolFormatterImpl
	{
		protected const byte WRITE_REQEST_BIT = 0x80;

		// 送受信上限サイズ
		public DataCommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize,responseSize)
		{
			// The inherited table is emptied, so only the four result codes added below are
			// recognised; any other nibble has no entry.
			resCodeTable.Clear();

			resCodeTable.Add(0x00, MEXE02_ERROR.COMMON_NOERROR);
			resCodeTable.Add(0x01, VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);
			resCodeTable.Add(0x02, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
			resCodeTable.Add(0x06, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 書込送信コマンドを作成する
		/// </summary>
		/// <param name="axisNo">軸番号[0,1,2,...]</param>
		/// <param name="data">CommandData</param>
		/// <returns>バイナリ送信コマンド</returns>
		/////////////////////////////////////////////////////////////////////////
		public override byte[] GetWriteCommand(int axis,ICommandData data)
		{
			Data dat = (Data)data;

			// Indexes 0 to 7 are written, so the base command size must be at least 8; any extra
			// bytes stay zero and are included in CalcBcc.
			byte[] frame = new byte[base.GetCommandSize()];

			// The axis is stored on the instance, so successive calls share it, and the last
			// call's axis remains set.
			this.axis = (byte)axis;

			// byte0-configault 
			frame[0] = (byte)(dat.CmdHeader | this.axis);
			
			// byte1-write+cmd
			frame[1] = (byte)(dat.Cmd | DataCommandProtocolFormatterImpl.WRITE_REQEST_BIT);

			// byte2-opt
			frame[2] = dat.Opt;

			// byte3-4-dat0～3
			frame[3] = dat.CmdData0;
			// Value bytes go out in union order; on a little-endian machine, the value 1000
			// (0x3E8) is sent as E8 03 00 00 in bytes 3 to 6.
			frame[4] = dat.CmdData1;
			frame[5] = dat.CmdData2;
			frame[6] = dat.CmdData3;

			// byte7-sum
			frame[7] = CalcBcc( frame );
			
			// frame[7] is still 0 when CalcBcc runs, so the check value covers the other bytes
			// with a zero in its own slot.
			return frame;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 読込送信コマンドを作成する
		/// </summary>
		/// <param name="axisNo">軸番号[0,1,2,...]</param>
		/// <param name="data">CommandData</param>
		/// <returns>バイナリ送信コマンド</returns>
		/////////////////////////////////////////////////////////////////////////
		public virtual byte[] GetReadCommand(int axis,ICommandData data)
		{
			Data dat = (Data)data;

			byte[] frame = new byte[base.GetCommandSize()];

			this.axis = (byte)axis;

		 	// byte0-config+axis 
			frame[0] = (byte)(dat.CmdHeader | this.axis);
			
			// byte1-cmd
			frame[1] = dat.Cmd;

			// byte2-opt
			frame[2] = dat.Opt;

			// byte3-4-dat0～3ゼロを送信
			frame[3] = 0x00;
			// A read request sends zeros where a write would put the value, and byte 1 keeps the
			// command without the write bit.
			frame[4] = 0x00;
			frame[5] = 0x00;
			frame[6] = 0x00;

			// byte7-sum
			frame[7] = CalcBcc( frame );
			
			return frame;
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 受信フレームからCommandDataに応答データセット
		/// </summary>
		/// <param name="data">CommandData</param>
		/// <param name="response">バイナリ受信コマンド</param>
		///////////////////////////////////////////////////////////////////////////
		public override void ProcessResponse(ICommandData data , byte[] response )
		{
			// 呼出し側で受信コマンド書式チェックとbcc確認済みのためここでは行わない
			CommandData dat = (CommandData)data;

			// byte3-4-dat0～3
			dat.ResData0	 = response[3];
			// A response shorter than 7 bytes throws IndexOutOfRangeException here, since nothing
			// in this method guards the indexes.
			dat.ResData1	 = response[4];
			dat.ResData2	 = response[5];
			dat.ResData3	 = response[6];
		}

		/////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 受信フレームからエラー判定を行う
		/// </summary>
		/// <param name="axis">軸番号</param>
		/// <param name="data">CommandData</param>
		/// <param name="response">バイナリ受信コマンド</param>
		/// <returns>エラーコード</returns>
		/// <remarks>
		/// 受信コマンドに設定されたエラー判定
		/// </remarks>
		///////////////////////////////////////////////////////////////////////////
		public override int ErrorResponse(int axis,ICommandData data , byte[] response)
		{
			lastError = 0;

			try
			{
				// CalcBcc runs over the whole response, including byte 7 itself, and the result
				// must equal byte 7; a mismatch gives 0x140A1420.
				if(this.CalcBcc(response) != response[7])
				{
					this.SetLastError(0x00001420);
					return lastError;
				}
				
				// 軸番号取得
				int value = ((CommandData)data).ResHeader | axis;
				// Byte 0 must equal the expected response header ORed with the axis;
				// GetLowerBound(0) is 0 for an ordinary byte array, so this reads response[0].
				if(response[ response.GetLowerBound(0) ] != value)
				{
					this.SetLastError(0x00001421);
					return lastError;
				}

				// コマンド実行結果取得
				int resultValue = (response[1] >> 4);	//アクセス結果
				if((int)resCodeTable[resultValue] != 0)
				{
					// The stored code is the table's enum value plus this class's offset,
					// 0x14000000 + 0x000A0000.
					SetLastError((int)resCodeTable[resultValue]);
				}
				return lastError;
			}
			catch( Exception )
			{
				// Any exception, including an unmapped result nibble or a response too short for
				// index 7, becomes 0x1435 + 0x14000000 + 0x000A0000 = 0x140A1435.
				SetLastError(0x00001435);
				return lastError;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		///<summary>
		/// 受信したフレームからdata0～3を抜出し数値化する
		///</summary>
		/// <param name="response">バイナリ受信コマンド</param>
		///<returns>data0～3を数値化した値</returns>
		///////////////////////////////////////////////////////////////////////////
		public virtual int ExtractData( byte[] response )
		{
			ComData buf;
			buf.data  = 0;

			buf.data0 = response[3];
			buf.data1 = response[4];
			buf.data2 = response[5];
			buf.data3 = response[6];
			
			// Bytes 3 to 6 are reassembled through the union, least significant first on a
			// little-endian machine; for example, 10 27 00 00 gives 10000.
			return buf.data;
		}

		///////////////////////////////////////////////////////////////////////////
		///<summary>
		/// 受信したフレームからcmdとoptを抜出しgidに数値化する
		///</summary>
		/// <param name="response">バイナリ受信コマンド</param>
		///<returns>gidを数値化した値</returns>
		///////////////////////////////////////////////////////////////////////////
		public virtual int ExtractGid( byte[] response )
		{
			UnionCmd buf;
			buf.gid = 0;

			// Masking removes the upper nibble of byte 1 (the result or write bit); on a
			// little-endian machine gid = cmd * 256 + opt, so byte 1 = 0x25 and byte 2 = 0x10 give
			// 0x0510.
			buf.cmd = (byte)( response[1] & 0x0F );
			buf.opt = response[2];
			
			return buf.gid;
		}

		// エラーコード取得
		// errorCode[in]:エラーコード
		// 戻り値       :エラーコード
		private int GetLastError(int errorCode)
		{
			return (errorCode + 0x14000000 + 0x000A0000);
		}

		// エラーコードセット
		// errorCode[in]:エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		[StructLayout(LayoutKind.Explicit)]
		protected struct ComData
		{
			[FieldOffset(0)]public int      data;
			[FieldOffset(0)]public byte     data0;
			[FieldOffset(1)]public byte     data1;
			[FieldOffset(2)]public byte     data2;
			[FieldOffset(3)]public byte     data3;
		};

		[StructLayout(LayoutKind.Explicit)]
		protected struct UnionCmd
		{
			/// <summary>
			/// gid overlays opt at offset 0 and cmd at offset 1, which is how ExtractGid builds it
			/// from two bytes.
			/// </summary>
			[FieldOffset(0)]public short     gid;
			[FieldOffset(0)]public byte     opt;
			[FieldOffset(1)]public byte     cmd;
		};
	}
}
