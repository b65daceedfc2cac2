/*
 * Loads a record through the record manager; CanExecute permits this only when the streaming model
 * is not running.
 */
namespace Streaming
{
    internal class RecordLoadCommand : IExecutableCommand
    {
        private RecordManager recModel;
        private readonly StreamingModel streamingModel;

        public RecordLoadCommand(RecordManager recModel, StreamingModel streamingModel)
        {
            this.recModel = recModel;
            this.streamingModel = streamingModel;
        }

        public bool CanExecute()
        {
            return !streamingModel.IsRunning;
        }

        public void Execute()
        {
            this.recModel.Load();
        }
    }
}
