using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>JqlQueryBuilder's table of URL templates: the endpoint configuration under its engine names.</summary>
    class EndpointTemplates : EndpointConfiguration {
        public LookupMap<string, LookupMap<StatementType, string[]>> v { get { return Endpoints; } }
        public void W(bool isCloud, bool useUserSearch) { Initialize(isCloud, useUserSearch); }
    }
}
