/*
 * Rebuilds the record list shown by the save view model. For each record from the record manager,
 * it creates an item view model and two save commands for that record, then registers the commands
 * through the bindEvent callback under the item's id. The finished list is handed to the view
 * model in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    internal class RecordListPresenter : IPresenter
    {
        private RecordManager recModel;
        private readonly StreamingModel streamingModel;
        private readonly RecordSaveViewModel viewModel;
        private Action<string, string, IExecutableCommand> bindEvent;

        public RecordListPresenter(RecordManager recModel, StreamingModel streamingModel, RecordSaveViewModel viewModel, Action<string, string, IExecutableCommand> bindEvent)
        {
            this.recModel = recModel;
            this.streamingModel = streamingModel;
            this.viewModel = viewModel;
            this.bindEvent = bindEvent;
        }

        public void UpdateData()
        {
            var records = this.recModel.Enumerate();

            List<RecordItemViewModel> fromList = new List<RecordItemViewModel>();


            foreach (var rec in records)
            {
                // A fresh GUID makes each item id unique, so every UpdateData call produces new
                // ids and new bindings instead of reusing earlier ones.
                RecordItemViewModel from = new RecordItemViewModel("RecordItemView" + Guid.NewGuid().ToString());
                from.UpdateRecord(rec);



                SaveRecordAsSingleCommand cmdSave1 = new SaveRecordAsSingleCommand(rec, streamingModel);

                SaveRecordAsManyCommand cmdSave2 = new SaveRecordAsManyCommand(rec, streamingModel);

                bindEvent.Invoke(from.Id, "Button1_Click", cmdSave1);
                bindEvent.Invoke(from.Id, "Button2_Click", cmdSave2);

                fromList.Add(from);
            }

            viewModel.UpdateItems(fromList);

        }
    }
}
