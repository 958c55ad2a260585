namespace ProviderMetadata
{
    /// <summary>
    /// What a PacketChannel keeps about the statement in flight: the execution state that its
    /// timeout killer watches, and the limit of requests in flight. The statement runs from its
    /// command packet until the next command goes out; from then on its killer must not kill.
    /// </summary>
    internal class ChannelContext
    {
        private StateHolder state;
        private bool running;
        private int maxInFlight = ProtocolLimits.daf;

        /// <summary>Sets the state of the statement about to run.</summary>
        public void D(StateHolder holder)
        {
            state = holder;
            running = false;
        }

        /// <summary>Sets the limit of requests in flight.</summary>
        public void b(int limit)
        {
            maxInFlight = limit;
        }

        /// <summary>A command packet is going out.</summary>
        internal void CommandSent()
        {
            QueryExecutionState execution = state as QueryExecutionState;
            if (execution == null)
                return;
            if (!running)
            {
                running = true;
                execution.MarkRunning();
                return;
            }
            state = null;
            execution.SetState(ExecutionState.Idle);
            execution.CancelIfIdle();
        }
    }
}
