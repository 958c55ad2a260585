using System.Data;

namespace ProviderMetadata
{
    /// <summary>
    /// Reads the CommandBehavior flags that a command runs with.
    /// </summary>
    internal static class CommandModes
    {
        /// <summary>Schema only: the columns, no rows.</summary>
        internal static bool m(int mode)
        {
            return (mode & (int)CommandBehavior.SchemaOnly) != 0;
        }

        /// <summary>Key information with the columns.</summary>
        internal static bool P(int mode)
        {
            return (mode & (int)CommandBehavior.KeyInfo) != 0;
        }

        /// <summary>One row at most.</summary>
        internal static bool F(int mode)
        {
            return (mode & (int)CommandBehavior.SingleRow) != 0;
        }
    }
}
