
/*
 * Exposes stopping a stream as a command tied to a single streaming model.
 */
namespace Streaming
{
    class StopStreamingCommand : IExecutableCommand
    {
        private StreamingModel model;
        public StopStreamingCommand(StreamingModel model)
        {
            this.model = model;
        }
        /// <summary>
        /// Enabled only while the model reports IsRunning.
        /// </summary>
        public bool CanExecute() { return model.IsRunning; }
        public void Execute() { model.StopStreaming(); }
    }
}
