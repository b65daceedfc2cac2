namespace Streaming
{
	/// <summary>
	/// チャンネルの初期化を行う。
	/// </summary>
	class InitializeCommand: IExecutableCommand
	{
		/// <summary>
		/// Only one initialization may run at a time; Execute relies on CanExecute being checked
		/// first.
		/// </summary>
		IInitializableModel channel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="channel">対象チャンネル</param>
		public InitializeCommand( IInitializableModel channel ){
			this.channel = channel;
		}

		/// <summary>
		/// 実行可否
		/// </summary>
		/// <returns></returns>
		public bool CanExecute(){
			//初期化中でなければOK
			return !channel.IsInitializing;
		}

		/// <summary>
		/// 初期化実行
		/// </summary>
		public void Execute(){
			channel.Initialize();
		}
	}
}
