/*
 * Splits a byte payload into fixed 40-byte frames and joins received frames back into payload
 * bytes. Each frame holds a pipe id, start and stop flags, its index, the frame count, up to 32
 * payload bytes, a two-byte time stamp, a running frame counter and an XOR check byte.
 * GetSendFrame cuts the payload and calls MakeFrame once per frame, and each of those calls
 * advances the shared frameCount. ExtractPacket copies the payload area of every whole frame, and
 * CheckFrameError tests the XOR of a frame.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VTCommonLib
{
	/// <summary>
	/// フレーム処理クラスメソッド
	/// </summary>
	public class FrameFormatterImpl : ILastError
	{
		protected readonly byte PIPE_ID				= 0xFF;			// 固定

		protected readonly int COMMAND_PIPEID		= 0;		// 固定

		protected readonly byte	FRAMEINFO_STARTBIT	= 0x01;		// 送信時のみ
		protected readonly byte	FRAMEINFO_STOPBIT	= 0x02;		// 送信時のみ
		protected readonly int COMMAND_FRAMEINFO	= 1;		// 固定

		protected readonly int COMMAND_FRAMECNT		= 2;		// 送信受信

		protected readonly int COMMAND_FRAMENUM		= 3;		// 送信受信
		
		protected readonly int COMMAND_DATA			= 4;		// 送信受信
		
		protected readonly int COMMAND_TIMEL		= 36;		// 送信
		protected readonly int COMMAND_TIMEH		= 37;		// 送信
		
		protected readonly int COMMAND_TOTALFRAMECNT= 38;		// 送信受信		

		protected readonly int COMMAND_BCC			= 39;		// 送信受信

		protected readonly int FRAME_LEN			= 40;		// 送信受信

		protected readonly int PACKET_LEN			= 32;		// パケット長

		protected readonly int RESPONSE_DATA		= 4;		// パケットオフセット 送信＆受信
		protected readonly int RESPONSE_DATA_LEN	= 32;		// 受信時のパケット長

		protected int lastError = 0;
		/// <summary>
		/// A rolling counter stamped into byte 38 of every frame built, across calls; it wraps from
		/// 255 to 0, and ResetFrameCount sets it back to 0.
		/// </summary>
		protected byte frameCount = 0;				

		public FrameFormatterImpl()
		{
		}

		/// <summary>
		/// 最終エラーコード取得
		/// </summary>
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// パケット化された送信データから送信フレームに整形
		/// </summary>
		/// <param name="packetData">パケット化された送信データ</param>
		/// <returns>送信フレーム</returns>
		public virtual byte[] GetSendFrame(byte[] packetData)
		{
			// An empty payload returns null rather than an empty array.
			if(packetData.Length == 0)
			{
				return null;
			}

			ArrayList frames = new ArrayList();

			byte frameInfo = FRAMEINFO_STARTBIT;

			// コマンド送信
			// フレーム数算出
			int framelen = (((packetData.Length - 1) / PACKET_LEN) + 1 );
			for(int i=0; i<framelen; i++)
			{
				// パケット長を算出
				int packetlen = PACKET_LEN;

				// 最終フレームの処理
				if(i == (framelen - 1))
				{
					// The start bit appears only on the first frame and the stop bit only on the
					// last, so a single-frame message gets 0x03 and middle frames get 0x00.
					frameInfo |= FRAMEINFO_STOPBIT;
					packetlen = packetData.Length - (i * PACKET_LEN);	
				}

				// The frame index and frame count are cast to byte in the MakeFrame call, so a
				// payload of more than 255 frames wraps those fields.
				byte[] Pdata = new byte[packetlen];
				// コマンド切り出し
				Array.Copy(packetData, i*PACKET_LEN, Pdata, 0, packetlen);
	
				// フレーム作成
				byte[] frame = this.MakeFrame((byte)i, (byte)framelen, frameInfo, Pdata);
				frames.Add(frame);
				frameInfo = 0x00;
			}

			// Every frame is copied at its full 40 bytes, so 70 payload bytes produce 120 output
			// bytes, with the last frame's unused payload slots left at zero.
			byte[] dat = new byte[(FRAME_LEN * frames.Count)];
			for(int i = 0; i < frames.Count; i++)
			{
				Array.Copy((byte[])frames[i], 0, dat, (FRAME_LEN * i), FRAME_LEN);
			}
			
			return dat;
		}

		/// <summary>
		/// 受信フレームからパケットデータを抽出
		/// </summary>
		/// <param name="response">受信フレーム</param>
		/// <returns>パケットデータ</returns>
		public virtual byte[] ExtractPacket(byte[] response)
		{
			if(response.Length == 0)
			{
				return null;
			}

			// フレーム数算出
			int framelen = (response.Length) / FRAME_LEN;
			if(framelen == 0)
			{
				return null;
			}

			ArrayList packets = new ArrayList();

			// フレーム数分処理
			for(int i=0; i<framelen; i++)
			{	
				byte[] frame = new byte[FRAME_LEN];
				
				// フレーム切り出し
				Array.Copy(response, i*FRAME_LEN, frame, 0, FRAME_LEN);

				byte[] packet = new byte[PACKET_LEN];
				// All 32 payload bytes of each frame are copied, including padding, so the result
				// is 32 bytes per frame rather than the sender's original length; for example, 80
				// bytes give 64.
				Array.Copy(frame, RESPONSE_DATA, packet, 0, RESPONSE_DATA_LEN);

				packets.Add(packet);
			}

			byte[] dat = new byte[(PACKET_LEN * packets.Count)];
			for(int i = 0; i < packets.Count; i++)
			{
				Array.Copy((byte[])packets[i], 0, dat, (PACKET_LEN * i), PACKET_LEN);
			}
			
			return dat;
		}
		
		/// <summary>
		/// 受信フレームを調べ、フレームエラーでないことを確認する
		/// </summary>
		/// <param name="response">受信フレーム</param>
		/// <returns>フレームエラー有無</returns>
		public virtual bool CheckFrameError(byte[] response)
		{
			// MakeFrame sets byte 39 to the XOR of the other bytes, so the XOR over an intact
			// frame is 0; true means no frame error.
			if(this.CalcBcc(response) != 0)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// フレーム構築
		/// </summary>
		/// <param name="count">フレーム番号</param>
		/// <param name="frameLen">フレーム数</param>
		/// <param name="frameInfo">フレーム情報</param>
		/// <param name="packetData">パケットデータ</param>
		/// <returns>送信フレーム</returns>
		protected virtual byte[] MakeFrame(byte count , byte frameLen , byte frameInfo , byte[] packetData )
		{
			byte[] frame = new byte[FRAME_LEN];

			frame[COMMAND_PIPEID]			= PIPE_ID;
			frame[COMMAND_FRAMEINFO]		= frameInfo;
			frame[COMMAND_FRAMECNT]			= count;
			frame[COMMAND_FRAMENUM]			= frameLen;
			
			for(int i = 0; i < packetData.Length; i++)
			{
				frame[COMMAND_DATA + i]		= packetData[i];
			}
			
			DateTime dt = DateTime.Now;
			// Ticks / 10000 is milliseconds; bytes 36 and 37 take its two lowest-order bytes on a
			// little-endian platform, so the stamp repeats every 65536 ms.
			byte[] dts = BitConverter.GetBytes( dt.Ticks / 10000 );
			frame[COMMAND_TIMEL]			= dts[0];
			frame[COMMAND_TIMEH]			= dts[1];

			frame[COMMAND_TOTALFRAMECNT]	= frameCount;
			
			// frame[39] is still 0 here, so the XOR covers bytes 0 to 38, and the finished frame
			// XORs to 0.
			frame[COMMAND_BCC]				= CalcBcc(frame);
			
			frameCount = (frameCount == 0xff) ? (byte)0x00 : (byte)(frameCount + 1);
	
			return frame;
		}

		/// <summary>
		/// フレーム化に必要なバッファサイズを算出
		/// </summary>
		/// <param name="packetSize">パケット化された送信サイズ</param>
		/// <returns>フレーム化で必要なサイズ</returns>
		public virtual int GetFrameResponseSize(int packetSize)
		{
			// フレーム数算出
			int framelen = (((packetSize - 1) / RESPONSE_DATA_LEN) + 1 );
			
			// For example, 33 bytes give (32 / 32) + 1 = 2 frames, or 80 bytes; 0 gives (-1 / 32)
			// + 1 = 1 frame, or 40 bytes, because integer division truncates toward zero.
			return (framelen * FRAME_LEN);
		}

		protected virtual byte CalcBcc(byte[] data)
		{
			byte bcc = 0;
			for (int i = 0; i < data.Length; i++)
			{
				// A plain XOR of every byte; an empty array gives 0.
				bcc ^= data[i];
			}
			return bcc;
		}
		
		public virtual void ResetFrameCount()
		{
			frameCount = 0;
		}

		// エラーコード取得
		// errorCode[in]:エラーコード
		// 戻り値       :エラーコード
		private int GetLastError(int errorCode)
		{
			// Adds this class's fixed offset to a local code, so for example 0x10 becomes
			// 0x14310010.
			return (errorCode + 0x14000000 + 0x00310000);
		}

		// エラーコードセット
		// errorCode[in]:エラーコード
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		
	}
}
