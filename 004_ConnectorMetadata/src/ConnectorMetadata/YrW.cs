using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Makes the transfers of download requests.</summary>
    internal sealed class YrW
    {
        private static readonly YrW instance = new YrW();

        public static YrW J()
        {
            return instance;
        }

        public YYt R(YrF request)
        {
            return new YYt(request);
        }
    }
}
