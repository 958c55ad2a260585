/*
 * Holds one validation failure as an exception and its error content.
 */
using System;

namespace DALRITRO.Modules.Membership.ViewModels
{
    public class ValidationError
    {
        public Exception Exception { get; set; }
        public object ErrorContent { get; set; }
    }
}
