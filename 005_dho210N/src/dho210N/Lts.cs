using System;
using EvdeFen.Sql;

namespace dho210N
{
	// Exception or error wrapper
	class Lts : ErrorFactory {
	  public Lts() {
	  }
	}
}
