/*
 * Flag bits: Read 1 and Write 2 combine into ReadWrite 3.
 */
#region Namespaces
using System;
#endregion Namespaces

namespace Galrivan.Mobile.Common.Enumerations
{
    [Flags]
    public enum FileAccess : int
    {
        Read = 1,
        Write = 2,
        ReadWrite = 3
    }
}
