/*
 * Bundles one queued update: the data string to send, a callback run when the update begins, and
 * another that receives the TinyLightResultReceivedEventArgs result.
 */
using DALRITRO.Infrastructure;
using System;

namespace DALRITRO.Entities.Models
{
    class QueueUpdateItem
    {
        public Action OnBegin { get; set; }

        public Action<TinyLightResultReceivedEventArgs> OnComplete { get; set; }

        public string UpdateData { get; set; }

        public QueueUpdateItem(Action onBegin, Action<TinyLightResultReceivedEventArgs> onComplete, string updateData)
        {
            this.OnBegin = onBegin;
            this.OnComplete = onComplete;
            this.UpdateData = updateData;
        }
    }
}
