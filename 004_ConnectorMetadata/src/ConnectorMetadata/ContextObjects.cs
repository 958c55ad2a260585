using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Objects kept in the request context across the steps of one request.
    /// </summary>
    internal static class ContextObjects
    {
        public static object Get(IRequestContext context, string name) { return context.GetObject(name); }

        public static void Set(IRequestContext context, string name, object value) { context.SetObject(name, value); }
    }
}
