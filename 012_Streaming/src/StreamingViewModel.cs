/*
 * Holds the save enabled flag, raising SaveEnabledChanged only on an actual change. Also holds a
 * first-in, first-out queue of messages and raises MessageAdded after each enqueue.
 */
using System;
using System.Collections.Generic;

namespace Streaming
{
    public class StreamingViewModel
    {
        private bool isSaveEnabled;

        private Queue<Message> messages = new Queue<Message>();
        public event Action SaveEnabledChanged;
        public event Action MessageAdded;

        public StreamingViewModel()
        {

        }

        public bool IsSaveEnabled
        {
            get { return isSaveEnabled; }
            private set
            {
                if (isSaveEnabled != value)
                {
                    isSaveEnabled = value;
                    if (SaveEnabledChanged != null) SaveEnabledChanged();
                }
            }
        }

        public Message CurrentMessage
        {
            // Reading this property removes the message from the queue, so each read returns the
            // next one. Reading it when MessageCount is 0 throws InvalidOperationException.
            get { return messages.Dequeue(); }
        }

        public int MessageCount
        {
            get
            {
                return messages.Count;
            }
        }

        public void UpdateMessage(Message messageCode)
        {
            messages.Enqueue(messageCode);
            // Raised after the enqueue, so handlers already see the new message in MessageCount.
            if (MessageAdded != null) MessageAdded();
        }

        public void UpdateSaveEnabled(bool enable)
        {
            IsSaveEnabled = enable;
        }
    }
}
