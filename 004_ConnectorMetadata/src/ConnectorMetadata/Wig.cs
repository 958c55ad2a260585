using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The byte engine behind EngineChannel: what is sent, exchanged or processed is queued and
    /// G hands it out. It transforms nothing.
    /// </summary>
    internal sealed class Wig
    {
        private readonly MemoryStream output = new MemoryStream();
        private bool enabled = true;

        /// <summary>
        /// The new engine starts with an empty queue and the given enabled state.
        /// </summary>
        public static Wig p(int kind, bool enabled)
        {
            Wig engine = new Wig();
            engine.enabled = enabled;
            return engine;
        }

        public Wig m(bool enabled)
        {
            Wig engine = new Wig();
            engine.enabled = enabled;
            // The new engine starts with a copy of what is queued here; this engine's own queue is
            // left as it is.
            byte[] pending = output.ToArray();
            engine.output.Write(pending, 0, pending.Length);
            return engine;
        }

        public void A(byte[] data)
        {
            // Null data, or any data while disabled, is dropped without error.
            if (enabled && data != null) output.Write(data, 0, data.Length);
        }

        public void K(byte[] data, byte[] more)
        {
            A(data);
            A(more);
        }

        public void o(byte[] data)
        {
            A(data);
        }

        public byte[] G()
        {
            // The queue is drained, so a second call straight after returns an empty array.
            byte[] result = output.ToArray();
            output.SetLength(0);
            return result;
        }
    }
}
