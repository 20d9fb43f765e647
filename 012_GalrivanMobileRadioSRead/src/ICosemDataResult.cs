using System;

namespace Galrivan.Mobile.Radio.SRead
{
    /// <summary>   Interface for cosem data result. </summary>

    public interface ICosemDataResult
    {
        /// <summary>
        /// Type tells callers which COSEM data type the result holds.
        /// </summary>
        DataType Type { get; }
    }
}
