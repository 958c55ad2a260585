using System;
using System.Data.SqlTypes;

namespace DALRITRO.SharedModels.Contracts.Queues
{
    public class QueueMessage<T>
    {
        public T Message;
        public DateTime InsertedWhen; 
        
        public DateTime VisibleWhen; // Used to hide a message for a time interval. Based on SQL Server MinValue. Should be a Utc date.

        public Guid Id;

        public string MessageID;


        public QueueMessage(T message)
        {
            Id = Guid.NewGuid();
            this.Message = message;
            // This starts at the earliest value a SQL Server datetime accepts, so the message is
            // visible at once and still fits that column.
            VisibleWhen = SqlDateTime.MinValue.Value;
            InsertedWhen = DateTime.Now;
        }
    }
}
