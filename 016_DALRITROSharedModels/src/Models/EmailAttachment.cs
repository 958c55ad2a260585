/*
 * Serializable email attachment that holds raw bytes and a name.
 */
using System;

namespace DALRITRO.SharedModels.Models
{
    [Serializable]
    public class EmailAttachment
    {
        public byte[] Data { get; set; }
        public string Name { get; set; }
    }
}
