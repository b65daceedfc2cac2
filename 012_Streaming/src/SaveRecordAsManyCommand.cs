using System.IO;
using System.Windows.Forms;

namespace Streaming
{
    internal class SaveRecordAsManyCommand : IExecutableCommand
    {
        private readonly StreamRecord record;
        private readonly StreamingModel model;

        public SaveRecordAsManyCommand(StreamRecord record, StreamingModel model)
        {
            this.record = record;
            this.model = model;
        }

        public bool CanExecute()
        {
            return record != null && !model.IsRunning;
        }

        /// <summary>
        /// Saves a copy to the chosen folder and keeps the record, so it can be saved again.
        /// </summary>
        public void Execute()
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    record.SaveAsOneFile(fbd.SelectedPath, Path.GetFileNameWithoutExtension(record.Path), false);
                }
            }
        }
    }
}
