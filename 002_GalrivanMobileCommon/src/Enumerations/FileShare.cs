/*
 * Share flags combine bitwise: Read 1 | Write 2 = ReadWrite 3, Delete is 4, and Inheritable is
 * 0x10 = 16.
 */
#region Namespaces
using System;
#endregion Namespaces

namespace Galrivan.Mobile.Common.Enumerations
{
    [Flags]
    public enum FileShare : int
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3,
        Delete = 4,
        Inheritable = 0x10
    }
}
