/*
 * Deletes the record manager's current record; CanExecute allows this only while the streaming
 * model reports it is not running.
 */
namespace Streaming
{
    internal class RecordDeleteCommand : IExecutableCommand
    {
        private RecordManager recModel;
        private readonly StreamingModel streamingModel;

        public RecordDeleteCommand(RecordManager recModel, StreamingModel streamingModel)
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
            this.recModel.Delete();
        }
    }
}
