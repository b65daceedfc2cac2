/*
 * Per-document store of functions, properties and view managers by name. It also carries the
 * document's series, header, system, mode list, file path and save flags. IDocumentSetter hands a
 * document to the objects that need it.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ドキュメントインターフェイス（DocumentImpl が実装）
    /// </summary>
    public interface IDocument : ILastError
    {
        string XmlRootPath { get; set; }

        ISeries Series { get; }

        /// <summary>
        /// The type is HeaderItem, so a HeaderItem2 or HeaderItem3 must be cast to reach its extra
        /// values.
        /// </summary>
        HeaderItem Header { get; }

        bool AddFunction(string funcKeyName, IFunction function);

        IFunction GetFunction(string funcKeyName);

        ICollection GetFunction();

        bool SetProperty(string key, object o);

        object GetProperty(string key);

        ICollection GetProperty();

        bool AddViewManager(string viewManName, IViewManager viewMan);

        IViewManager GetViewManager(string viewManName);

        ICollection GetViewManager();

        SystemItem GetSystem();

        ArrayList ModeList { get; set; }

        bool IsSynchro { get; set; }

        string FilePath { get; set; }

        /// <summary>
        /// Read-only. FileUtil.IsOpenFileName compares it ignoring case to find another open
        /// document with the same name.
        /// </summary>
        string FileName { get; }

        bool IsCanFileSave { get; set; }

        bool IsSave { get; set; }

        void ClearSerial();

        /// <summary>
        /// デバイスコントロールのSerial番号
        /// </summary>
        int Serial { get; set; }
    }

    /// <summary>
    /// ドキュメント設定インターフェイス
    /// </summary>
    public interface IDocumentSetter
    {
        void SetDocument(IDocument doc);
    }
}
