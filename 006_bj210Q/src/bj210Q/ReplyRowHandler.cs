using System;

namespace bj210Q {
    /// <summary>Handles the rows of one reply: SN before, SG per row, then SH (skip it) or So (keep it), ST per kept row, SC after.</summary>
    class ReplyRowHandler {
        /// <summary>The handler gives the rows itself (in SC): the reply's own rows are not kept.</summary>
        internal readonly bool GivesRows;
        public ReplyRowHandler() { }
        public ReplyRowHandler(bool a, bool b) { GivesRows = a; }
        public virtual void SN(OperationContext op) { }
        public virtual void SC(OperationContext op) { }
        public virtual void ST(ValueRow row) { }
        public virtual void SG(ValueRow row) { }
        public virtual bool SH() { return false; }
        public virtual bool So() { return true; }
    }
}
