using System;

namespace bj210Q {
    /// <summary>Handles the rows of one reply: SN before, SG/SH/So to skip, ST per row, SC after.</summary>
    class kGH {
        public kGH() { }
        public kGH(bool a, bool b) { }
        public virtual void SN(kMG op) { }
        public virtual void SC(kMG op) { }
        public virtual void ST(koi row) { }
        public virtual void SG(koi row) { }
        public virtual bool SH() { return true; }
        public virtual bool So() { return true; }
    }
}
