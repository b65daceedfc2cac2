/*
 * Builds a MonitorDisableBaseViewManagerImpl from a viewMan XML element and registers it in the
 * document. ParseCreateViewMan reads the parent view manager and five constructor arguments
 * through ParserUtilEx, then creates the view manager and gives it the document. If the document
 * holds a property under the name in onlinemodemanname, that object is set as the view manager's
 * online mode manager. The new object is stored as a document property under keyname. When it has
 * no parent, it is also added to the document's view managers. GetParseSynsesisObject returns the
 * object from the last parse, cast to MonitorDisableBaseViewManagerImpl.
 */
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// MonitorDisableBase用パーサ
    /// </summary>
    public class MonitorDisableBaseViewManagerParserImpl : MEXE02CommonLib.ViewManagerParserImpl
    {
        /// <summary>
        /// MonitorDisableBaseViewManagerImplのインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            return (MonitorDisableBaseViewManagerImpl) synthesisObject;
        }

        /// <summary>
        /// viewMan要素を解析します。
        /// </summary>
        /// <param name="element">viewMan要素へのXmlElementオブジェクト</param>
        protected override bool ParseCreateViewMan(XmlElement element)
        {
            /* viewManパラメータを取得 */
            MEXE02CommonLib.IViewManager parentViewMan;
            object parameter1;
            object parameter2;
            object parameter3;
            object parameter4;
            object parameter5;
            MEXE02CommonLib.ParserUtilEx util = new MEXE02CommonLib.ParserUtilEx(doc);
            // GetViewObj fills the parent view manager and five arguments; the casts below fix
            // their order as resource manager, command view data manager, command data manager,
            // hashtable and parts location manager, and a mismatched type throws
            // InvalidCastException.
            bool r = util.GetViewObj(element,
                out parentViewMan,
                out parameter1, out parameter2,
                out parameter3, out parameter4,
                out parameter5);
            if (!r)
            {
                // On failure the utility's error code is passed up unchanged and no view manager
                // is created.
                lastError = util.LastError;
                return r;
            }
            synthesisObject = new MonitorDisableBaseViewManagerImpl(keyname, parentViewMan,
                (MEXE02CommonLib.ResourceManager)parameter1,
                (CmdViewDataManager)parameter2,
                (CmdDataManagerImpl)parameter3,
                (System.Collections.Hashtable)parameter4,
                (MEXE02CommonLib.PartsViewLocationManager)parameter5);
            ((MonitorDisableBaseViewManagerImpl)synthesisObject).SetDocument(doc);

            /* オンラインマネージャのプロパティ名を取得する */
            string onlineManName = element.GetAttribute("onlinemodemanname");
            // If the property is absent, the view manager gets no online mode manager; if it
            // exists but has another type, the cast throws.
            MEXE02CommonLib.IOnlineModeManager onlineMan = (MEXE02CommonLib.IOnlineModeManager)doc.GetProperty(onlineManName);
            if (onlineMan != null)
            {
                ((MonitorDisableBaseViewManagerImpl)synthesisObject).SetOnlineModeManager(onlineMan);
            }

            // This registration happens for every view manager, with or without a parent, before
            // the top-level branch below.
            r = doc.SetProperty(keyname, synthesisObject);
            if (!r)
            {
                lastError = doc.LastError;
                return r;
            }

            /* 親ビューマネージャがなければ自分自身を登録する */
            if (parentViewMan == null)
            {
                // Only a view manager whose parent came back null is added to the document's own
                // view manager list.
                r = doc.AddViewManager(keyname,
                    (MEXE02CommonLib.IViewManager)synthesisObject);
                if (!r)
                {
                    lastError = doc.LastError;
                    return r;
                }

                /* プロパティに登録する */
                r = doc.SetProperty(keyname, synthesisObject);
                if (!r)
                {
                    lastError = doc.LastError;
                    return r;
                }
            }
            return true;
        }

        /// <summary>
        /// モジュール内で発生するエラーコードを返します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>モジュールで発生するエラーID</returns>
        private int GetLastError(int errorCode)
        {
            // The module error ID is the given local code plus two fixed offsets, so callers pass
            // only the local code.
            return errorCode + 402653184 + 63569920;
        }

        /// <summary>
        /// エラーコードを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
