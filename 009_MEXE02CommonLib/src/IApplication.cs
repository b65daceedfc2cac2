/*
 * Application-wide registry. Functions, properties, series, protocol managers, command queue
 * managers and system search logic are stored and fetched by name. Search logic can also be
 * fetched by index, and mode lists are fetched by pid. IApplicationSetter lets an object receive
 * its application.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// アプリケーションインターフェイス（ApplicationImpl が実装）
    /// </summary>
    public interface IApplication : ILastError
    {
        FrameWindow FrameWindow { get; }

        string XmlRootPath { get; }

        IPortManager PortManager { get; set; }

        string MutexName { get; set; }

        string FileExtension { set; }

        bool AddFunction(string funcKeyName, IFunction func);

        IFunction GetFunction(string funcKeyName);

        bool SetProperty(string key, object o);

        /// <summary>
        /// LauncherManagerImpl looks up its resource and view data managers here by name and casts
        /// the results with as.
        /// </summary>
        object GetProperty(string key);

        bool AddSeries(string name, ISeries series);

        ISeries GetSeries(string name);

        /// <summary>
        /// The parameterless overload returns every series, and FileUtil.IsOpenFileName iterates it
        /// as ISeries items.
        /// </summary>
        ArrayList GetSeries();

        bool AddProtocolManager(string name, IProtocolManager protcolManager);

        IProtocolManager GetProtocolManager(string name);

        bool AddCommandQueueManager(string name, object cmdQueueManager);

        object GetCommandQueueManager(string name);

        bool AddSystemSearchLogic(string keyName, ISystemSearchLogic systemSearchLogic);

        ISystemSearchLogic GetSystemSearchLogic(string name);

        ISystemSearchLogic GetSystemSearchLogic(int index);

        int SystemSearchLogicCount { get; }

        bool AddModeList(ArrayList list);

        ArrayList GetModeList(uint pid);

        void AddDefaultFileName(string filename);

        string GetDefaultFileName();

        string GetProductName();

        void SetProductName(string name);

        void SetApplicationTitle(string name);
    }

    /// <summary>
    /// アプリケーション設定インターフェイス
    /// </summary>
    public interface IApplicationSetter
    {
        void SetApplication(IApplication app);
    }
}
