/*
 * Adapts three caller-supplied Action delegates to ICancelLogic. Each interface method runs its
 * matching delegate directly, so callers set cancel and shutdown behaviour without subclassing. A
 * null delegate is stored as given and throws NullReferenceException only when its method is
 * called.
 */
using MEXE02CommonLib;
using System;

namespace VT1Lib
{
    /// <summary>
    /// 代理取消实现类。
    /// </summary>
    public class ProxyCancelLogic : ICancelLogic
    {
        #region 委托

        /// <summary>
        /// 取消处理委托。
        /// </summary>
        protected Action cancelProcess;

        /// <summary>
        /// 强制取消处理委托。
        /// </summary>
        protected Action shutdownCancelProcess;

        /// <summary>
        /// 强制取消数据清空处理委托。
        /// </summary>
        protected Action shutdownClearSenData;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="cancelProcess">取消处理委托。</param>
        /// <param name="shutdownCancelProcess">强制取消处理委托。</param>
        /// <param name="shutdownClearSendData">强制取消数据清空处理委托。</param>
        public ProxyCancelLogic(Action cancelProcess, Action shutdownCancelProcess, Action shutdownClearSendData)
        {
            this.cancelProcess = cancelProcess;
            this.shutdownCancelProcess = shutdownCancelProcess;
            // The shutdownClearSendData parameter is stored in the field shutdownClearSenData,
            // which ShutDownClearSendData invokes.
            this.shutdownClearSenData = shutdownClearSendData;
        }

        #endregion



        #region ICancelLogicImpl

        /// <summary>
        /// 取消处理。
        /// </summary>
        public virtual void CancelProcess()
        {
            // Runs the delegate on the calling thread; any exception from it reaches the caller.
            cancelProcess();
        }

        /// <summary>
        /// 強制取消時発送ロジック
        /// </summary>
        public virtual void ShutDownClearSendData()
        {
            shutdownClearSenData();
        }

        /// <summary>
        /// 強制取消時取消ロジック
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
            shutdownCancelProcess();
        }

        #endregion
    }
}
