using System;
namespace dcp210L
{
    /// <summary>
    /// Thrown by Rju.t when the cancel flag is set.
    /// </summary>
    internal class Rjw : Exception
    {
    }
}
