namespace Streaming
{
    internal class MonitorStopCommand : IExecutableCommand
    {
        private readonly StreamingModel model;

        public MonitorStopCommand(StreamingModel model)
        {
            this.model = model;
        }

        public bool CanExecute()
        {
            return model.IsRunning;
        }

        /// <summary>
        /// Leaving the monitor ends a running stream.
        /// </summary>
        public void Execute()
        {
            model.StopStreaming();
        }
    }
}
