/*
 * Holds a replaceable Wig engine and forwards byte-array calls to it, alongside an enabled flag, a
 * counter and a sequence number. The enabled flag is read only when CreateEngine or SwitchEngine
 * builds a new engine, so SetEnabled must be called before them to take effect. Send, Exchange,
 * Process and ReadOutput all act on whichever engine is current at the time of the call.
 */
namespace ConnectorMetadata
{
    internal sealed class EngineChannel
    {
        /// <summary>
        /// Starts as a default Wig; CreateEngine and SwitchEngine replace it, and every forwarding
        /// method uses the current instance.
        /// </summary>
        public Wig engine = new Wig();

        private bool resetPending = false;

        private long sequence = 0;

        private bool enabled = true;

        private int counter = 0;

        public void SetEnabled(bool a)
        {
            this.enabled = a;
        }

        public void CreateEngine(int a)
        {
            this.engine = Wig.p(a, enabled);
        }

        public void SwitchEngine(Wig a)
        {
            this.engine = a.m(this.enabled);
        }

        public int GetCounter()
        {
            int result = this.counter;
            return result;
        }

        public void SetCounter(int a)
        {
            this.counter = a;
        }

        public void ResetSequence()
        {
            // ResetSequence is the only code here that sets this flag, and nothing here clears it.
            this.resetPending = true;
            this.sequence = 0;
        }

        public bool IsResetPending()
        {
            bool result = this.resetPending;
            return result;
        }

        public long NextSequence()
        {
            // Returns the value before advancing it, so after ResetSequence the first call yields
            // 0 and the next yields 1.
            long result = this.sequence;
            this.sequence = result + 1L;
            return result;
        }

        public void Send(byte[] a)
        {
            this.engine.A(a);
        }

        public void Exchange(byte[] a, byte[] a_0)
        {
            this.engine.K(a, a_0);
        }

        public void Process(byte[] a)
        {
            this.engine.o(a);
        }

        public byte[] ReadOutput()
        {
            byte[] result = this.engine.G();
            return result;
        }
    }
}
