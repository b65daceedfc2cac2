using System.IO;
using System.Windows.Forms;

namespace Streaming
{
    internal class SaveRecordAsSingleCommand : IExecutableCommand
    {
        private readonly StreamRecord record;
        private readonly StreamingModel model;

        public SaveRecordAsSingleCommand(StreamRecord record, StreamingModel model)
        {
            this.record = record;
            this.model = model;
        }

        public bool CanExecute()
        {
            return record != null && !model.IsRunning;
        }

        /// <summary>
        /// Saves the record once: the temporary file is moved to the chosen folder.
        /// </summary>
        public void Execute()
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    record.SaveAsOneFile(fbd.SelectedPath, Path.GetFileNameWithoutExtension(record.Path), true);
                }
            }
        }
    }
}
