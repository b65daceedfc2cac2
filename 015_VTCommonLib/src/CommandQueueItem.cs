using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// コマンドキューアイテムクラス
    /// </summary>
    internal class CommandQueueItem
    {
            private int queueId;
            /// <summary>
            /// The queue id and the command set are fixed when the item is made.
            /// </summary>
            private CommandSet cmdSet;

      /// <summary>
      /// Constructor
      /// </summary>
        public CommandQueueItem(int queueId, CommandSet cmdSet)
        {
            this.queueId = queueId;
            this.cmdSet = cmdSet;
        }

      /// <summary>
      /// Queue ID Getter
      /// </summary>
      public int QueueId
      {
          get { return queueId; }
      }
        
      /// <summary>
      /// CommandSet Getter
      /// </summary>
      public CommandSet CmdSet
      {
          get { return cmdSet; }
      }
  }
}
