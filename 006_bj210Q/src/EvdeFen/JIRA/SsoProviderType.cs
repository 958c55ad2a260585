using System;

namespace EvdeFen.JIRA {
    /// <summary>
    /// None is the default value (0) of a field of this type.
    /// </summary>
    enum SsoProviderType {
        None,
        Crowd,
        Okta
    }
}
