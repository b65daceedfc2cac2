/*
 * Adds a default column appearance value to the actuator-capable system entry. The constructor
 * passes every other argument to SystemItem2 and stores the value, and its private setter keeps it
 * fixed after construction.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 2グループ用サーボ検索システム項目クラス。
    /// 1グループ用に追加した項目は親クラスで定義しているので、
    /// 1,2グループ共用の場合は1グループ用クラスのほうを参照してください。
    /// </summary>
    public class SystemItem3 : SystemItem2
    {
        public SystemItem3(string systemName, string systemXmlFile, uint pid, uint sid,
            string firstViewManName, string regTypeName, string groupId, string wizardfunc, ulong defcolapp)
            : base(systemName, systemXmlFile, pid, sid, firstViewManName, regTypeName, groupId, wizardfunc)
        {
            this.DefaultColumnsAppearance = defcolapp;
        }

        /// <summary>
        /// 監視情報等のリスト表示項目に対するユーザの編集内容を持ったままパラメータの書き込み、書き込み後の画面更新などが
        /// 実行されてしまった場合のためのデフォルト値
        /// </summary>
        public virtual ulong DefaultColumnsAppearance { get; private set; }
    }
}
