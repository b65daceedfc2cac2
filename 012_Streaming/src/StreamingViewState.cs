/*
 * Holds two flags for a streaming view, started and stop-allowed; both begin false, and only
 * Initialize clears the started flag.
 */
namespace Streaming
{
    class StreamingViewState
    {
        bool isStarted;

        public bool IsStarted
        {
            get { return this.isStarted; }
        }

        bool allowStop;

        public bool IsAllowStop
        {
            get { return this.allowStop; }
        }

        public StreamingViewState()
        {
        }

        public void Initialize()
        {
            this.isStarted = false;
            this.allowStop = false;
        }

        public void Start()
        {
            // Leaves allowStop untouched, so stopping stays disallowed until AllowStop is called.
            this.isStarted = true;
        }

        public void AllowStop()
        {
            this.allowStop = true; ;
        }

        public void ResetAllowStop()
        {
            this.allowStop = false; ;
        }
    }
}
