using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The workbooks in use, one per file. A workbook opened with a handle stays shared until it
    /// is closed; ones opened without a handle are dropped by Release.
    /// </summary>
    internal static class ReaderFactory
    {
        private static readonly Dictionary<string, WorkbookSession> sessions = new Dictionary<string, WorkbookSession>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<string> handles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Stream> streams = new Dictionary<string, Stream>(StringComparer.OrdinalIgnoreCase);
        private static readonly object sync = new object();

        /// <summary>Names a stream under a key, so the key can stand for the file.</summary>
        public static string RegisterStream(Stream stream)
        {
            string key = "stream:" + stream.GetHashCode();
            lock (sync) streams[key] = stream;
            return key;
        }

        /// <summary>The full path of a file, or the key itself for a registered stream.</summary>
        public static string KeyOf(string file)
        {
            lock (sync)
            {
                if (streams.ContainsKey(file)) return file;
            }
            return Path.GetFullPath(file);
        }

        public static WorkbookSession Get(string file)
        {
            string key = KeyOf(file);
            lock (sync)
            {
                WorkbookSession session;
                if (!sessions.TryGetValue(key, out session))
                {
                    Stream stream;
                    streams.TryGetValue(key, out stream);
                    session = new WorkbookSession(stream == null ? key : null, stream);
                    session.Key = key;
                    sessions[key] = session;
                }
                return session;
            }
        }

        public static WorkbookSession Open(ExcelConnection2 connection, bool create, bool readOnly)
        {
            WorkbookSession session = Get(connection.File);
            session.Settings = connection;
            return session;
        }

        /// <summary>Marks the workbook as held open by a handle, which is its key.</summary>
        public static string OpenHandle(string file)
        {
            Get(file).Load();
            string key = KeyOf(file);
            lock (sync) handles.Add(key);
            return key;
        }

        public static bool IsShared(string key)
        {
            lock (sync) return key != null && handles.Contains(key);
        }

        /// <summary>Saves a changed workbook and forgets it.</summary>
        public static void Close(string file)
        {
            string key = KeyOf(file);
            WorkbookSession session;
            lock (sync)
            {
                if (!sessions.TryGetValue(key, out session)) { handles.Remove(key); return; }
                sessions.Remove(key);
                handles.Remove(key);
            }
            if (session.Dirty) session.Save();
        }

        /// <summary>Saves a changed workbook and lets it go, unless a handle holds it open.</summary>
        public static void Commit(WorkbookSession session)
        {
            string key = KeyOf(session.File ?? "");
            if (!IsShared(key)) Close(key);
        }
    }
}
