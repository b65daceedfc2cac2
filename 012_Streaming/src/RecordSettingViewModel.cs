using System;
using System.Collections.Generic;

namespace Streaming
{
    /// <summary>
    /// The record folder and file name header, whether they may be changed now, and the values
    /// the user has just entered (read by the change commands).
    /// </summary>
    internal class RecordSettingViewModel
    {
        public event Action SaveDirectoryNameUpdated;
        public event Action SaveNameHeaderUpdated;
        public event Action SaveDirectoryNameStateUpdated;
        public event Action SaveNameHeaderStateUpdated;

        public string SaveDirectoryName { get; private set; }
        public string SaveNameHeader { get; private set; }
        public bool SaveDirectoryNameChangeable { get; private set; }
        public bool SaveNameHeaderChangeable { get; private set; }
        public string ChangingSaveDirectoryName { get; set; }
        public string ChangingSaveNameHeader { get; set; }

        public void UpdateSaveDirectoryName(string name)
        {
            SaveDirectoryName = name;
            if (SaveDirectoryNameUpdated != null) SaveDirectoryNameUpdated();
        }

        public void UpdateSaveNameHeader(string header)
        {
            SaveNameHeader = header;
            if (SaveNameHeaderUpdated != null) SaveNameHeaderUpdated();
        }

        public void UpdateSaveDirectoryNameChangeable(bool changeable)
        {
            SaveDirectoryNameChangeable = changeable;
            if (SaveDirectoryNameStateUpdated != null) SaveDirectoryNameStateUpdated();
        }

        public void UpdateSaveNameHeaderChangeable(bool changeable)
        {
            SaveNameHeaderChangeable = changeable;
            if (SaveNameHeaderStateUpdated != null) SaveNameHeaderStateUpdated();
        }
    }

    /// <summary>
    /// The list of records offered for saving.
    /// </summary>
    internal class RecordSaveViewModel
    {
        private List<RecordItemViewModel> items = new List<RecordItemViewModel>();

        public event Action ItemsUpdated;

        public IEnumerable<RecordItemViewModel> Items { get { return items; } }

        public void UpdateItems(List<RecordItemViewModel> items)
        {
            this.items = items;
            if (ItemsUpdated != null) ItemsUpdated();
        }
    }

    /// <summary>
    /// One record in the list; Id is the control key its buttons report events under.
    /// </summary>
    internal class RecordItemViewModel
    {
        private readonly string id;

        public RecordItemViewModel(string id)
        {
            this.id = id;
        }

        public string Id { get { return id; } }

        public StreamRecord Record { get; private set; }

        public void UpdateRecord(StreamRecord record)
        {
            Record = record;
        }
    }
}
