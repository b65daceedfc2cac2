/*
 * Builds a command queue manager from a commandqueue XML element. The manager is registered with
 * the application under keyname, or the one already registered under that key is reused. Each
 * queue child element adds one queue to it. SetApplication must run before Parse. Queues are
 * created through funcTable, which maps the type attribute to a factory for a polling or a write
 * queue.
 */
using System;
using System.Xml;
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// コマンドキュー管理１パーサクラス
    /// </summary>
    public class CommandQueueManager1ParserImpl 
        : ParserImpl 
        , IApplicationSetter
    {
        protected IApplication app;
        protected CommandQueueManager1Impl comQueManager;

        private delegate ICommandQueueType MakeQueue(int pollingTime, int sendTimeout, int level);

        protected Hashtable funcTable = new Hashtable();

        public CommandQueueManager1ParserImpl()
        {
            funcTable.Add("Polling", new MakeQueue(this.MakePollingQueue));
            funcTable.Add("Write", new MakeQueue(this.MakeWriteQueue));
            
            // Registers ParseQueue under the element name queue in the inherited
            // parseElementTable.
            parseElementTable.Add("queue", new ParseElement(this.ParseQueue));
        }

        public void SetApplication(IApplication app)
        {
            this.app = app;
            this.xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = (int)VTCOMMON_ERROR.OK;

            // elementの名称をチェック
            if (element.Name != "commandqueue")
            {
                SetLastError((int)VTCOMMON_ERROR.APPLICATION_BAD_XMLFILE_STRUCTURE);

                return false;
            }

            // elementのキー名称をチェック
            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);

                return false;
            }

            //コマンドキュー間の送受信間隔
            int receiveToSendWeit = System.Convert.ToInt32( element.GetAttribute("intervaltime") );

            //キャンセルタイムアウト時間
            int cancelTimeout = System.Convert.ToInt32( element.GetAttribute("canceltimeout") );

            // 指定されたvalueに該当するオブジェクトが存在するかどうか
            if( app.GetCommandQueueManager( key ) == null )
            {
                IPortManager portMan = app.PortManager;
                comQueManager = new CommandQueueManager1Impl(portMan, receiveToSendWeit, cancelTimeout);

                string minPollingTimer = element.GetAttribute("minpollingtimer");
                // The attribute is optional. A zero or negative value is dropped by the
                // MinPollingTimer setter, leaving 32.
                if (minPollingTimer != "")
                {
                    int minPollingTime = System.Convert.ToInt32(minPollingTimer);
                    comQueManager.MinPollingTimer = minPollingTime;
                }

                app.AddCommandQueueManager(key, comQueManager);
            }
            else
            {
                // When the manager is reused, the queue elements below add to its existing queues.
                comQueManager = (CommandQueueManager1Impl)app.GetCommandQueueManager(key);
            }

            util = new ParserUtil( app );

            return base.Parse(element);
        }

        protected virtual bool ParseQueue(XmlElement element)
        {
            // 各コマンド間のポーリング時間
            int pollingTime = System.Convert.ToInt32(element.GetAttribute("pollingtime"));

            // 送信関数内レスポンス受信タイムアウト時間
            int sendTimeout = System.Convert.ToInt32(element.GetAttribute("receivetimeout"));

            // As with pollingtime and receivetimeout, an absent attribute gives an empty string,
            // on which Convert.ToInt32 throws FormatException.
            int level = System.Convert.ToInt32(element.GetAttribute("level"));

            // An unknown or missing type finds no entry, so the delegate is null and the call
            // below throws NullReferenceException.
            MakeQueue queue = (MakeQueue)funcTable[ element.GetAttribute("type") ];

            ICommandQueueType commandQueue = queue(pollingTime, sendTimeout, level);

            // The manager indexes queues by the order they are added. So a queue's level in
            // SetCommandList and in the priority scan is its position among the queue elements,
            // with later ones ranking higher. The level attribute is only passed to the queue's
            // constructor.
            comQueManager.AddQueue(commandQueue);

            return true;
        }

        private ICommandQueueType MakePollingQueue(int pollingTime, int sendTimeout, int level)
        {
            ICommandQueueType commandQueue = new PollingMultiType(pollingTime, sendTimeout, level);

            return commandQueue;
        }

        private ICommandQueueType MakeWriteQueue(int pollingTime, int sendTimeout, int level)
        {
            ICommandQueueType commandQueue = new WriteMultiType(pollingTime, sendTimeout, level);

            return commandQueue;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000 + 0x70000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
