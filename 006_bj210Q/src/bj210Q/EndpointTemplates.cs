using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>JqlQueryBuilder's table of URL templates: the endpoint configuration under its engine names.</summary>
    class EndpointTemplates : EndpointConfiguration {
        public FDT<string, FDT<StatementType, string[]>> v { get { return Endpoints; } }
        public void W(bool isCloud, bool useUserSearch) { Initialize(isCloud, useUserSearch); }
    }
}
