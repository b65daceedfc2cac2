/*
 * The command side and the response side each offer the same readable and writable views: one int,
 * two shorts, four bytes and an option byte. The interface itself does not tie these views
 * together.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// コマンドデータ（送信データ／応答データ）インターフェイス
    /// </summary>
    public interface ICommandData
    {
        int CmdData { get; set; }
        short CmdData01 { get; set; }
        short CmdData23 { get; set; }
        byte CmdData0 { get; set; }
        byte CmdData1 { get; set; }
        byte CmdData2 { get; set; }
        byte CmdData3 { get; set; }
        byte CmdOpt { get; set; }
        int ResData { get; set; }
        short ResData01 { get; set; }
        short ResData23 { get; set; }
        byte ResData0 { get; set; }
        byte ResData1 { get; set; }
        byte ResData2 { get; set; }
        byte ResData3 { get; set; }
        byte ResOpt { get; set; }
    }
}
