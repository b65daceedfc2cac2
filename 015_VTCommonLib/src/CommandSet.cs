/*
 * Bundles a list of command items with the handler for their responses, so both reach a later
 * protocol queue as one object; the constructor stores both references as given, and each property
 * returns its stored reference unchanged.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
	/// <summary>
	/// 送受信コマンド情報およびコマンド出力パラメータをあとのプロトコルキューに渡すためのクラス
	/// </summary>
	public class CommandSet
	{
		protected ArrayList cmdItemList;
		protected CommandResponseHandler commandAnalysisHandler;

		// コンストラクタ
		public CommandSet(ArrayList cmdItemList,CommandResponseHandler commandResponseHandler)
		{
			this.cmdItemList = cmdItemList;
			this.commandAnalysisHandler = commandResponseHandler;
		}

		// プロパティ
		public virtual ArrayList CmdItemList
		{
			get
			{
				return cmdItemList;
			}
		}
		public virtual CommandResponseHandler CommandAnalysisHandler
		{
			get
			{
				return commandAnalysisHandler;
			}
		}
	}
}
