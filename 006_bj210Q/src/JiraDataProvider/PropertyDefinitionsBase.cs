using System;

namespace JiraDataProvider {
    /// <summary>Base of the connection-property definitions.</summary>
    class PropertyDefinitionsBase { }
}
