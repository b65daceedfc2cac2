/*
 * Holds one queued command, fixed at construction: a key, the bytes to send and the number of
 * reply bytes expected.
 */
namespace VTCommonLib
{    
    /// <summary>
    /// コマンドクラス
    /// </summary>
    public class CommandItem
    {
        private string key;
        private byte[] command;
        private int resSize;

      /// <summary>
      /// コンストラクタ
      /// </summary>
      public CommandItem(string key, byte[] command, int resSize)
      {
          this.key = key;
          this.command = command;
          this.resSize = resSize;
      }
 
      public string Key
      {
          get { return key; }
      }
        
      public int ResSize
      {
          get { return resSize; }
      }
 
      /// <summary>
      /// Returns the stored array itself. CommandQueueManager2Impl builds a new CommandItem for
      /// framed sends instead of changing this one.
      /// </summary>
      public byte[] Command
      {
          get { return command; }
      }
  }
}
