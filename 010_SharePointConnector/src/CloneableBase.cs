using System;
namespace SharePointConnector{internal abstract class CloneableBase:SessionConstants,System.ICloneable{public virtual object Clone(){object ret=MemberwiseClone();return ret;}public override bool Equals(object obj){bool ret=base.Equals(obj);return ret;}public override int GetHashCode(){int ret=base.GetHashCode();return ret;}protected CloneableBase(){}}}
