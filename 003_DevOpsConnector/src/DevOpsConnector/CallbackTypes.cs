using System;

namespace DevOpsConnector {
    // The other half of CallbackTypes (System.Data.EvdeFen.AzureDevOps.cs): the handle and value
    // types its callbacks pass.
    internal partial class CallbackTypes {
        /// <summary>
        /// A native handle.
        /// </summary>
        public struct qw {
            public IntPtr Handle;
        }
        /// <summary>
        /// A native result handle.
        /// </summary>
        public struct VVM {
            public IntPtr Handle;
        }
        /// <summary>
        /// One value of a result.
        /// </summary>
        public struct VVy {
            public IntPtr Handle;
        }
        /// <summary>
        /// The target of a status callback.
        /// </summary>
        public struct qA {
            public IntPtr Handle;
        }
        /// <summary>
        /// The source of a record entry.
        /// </summary>
        public struct qb {
            public IntPtr Handle;
        }
    }
}
