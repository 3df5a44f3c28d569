using System;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Diff Type
    /// </summary>
    public enum DiffType
    {
        Add,
        Remove,
    }
}
