/*
 * Thrown when JSON cannot be deserialized; the message includes the full input text and keeps the
 * original exception.
 */
using System;

namespace DALRITRO.Services.Models.Exceptions
{
    public class DeserializationException : Exception
    {
        public DeserializationException(string json, Exception innerException) : base($"Cannot deserialize data: {json}", innerException)
        {
        }
    }
}
