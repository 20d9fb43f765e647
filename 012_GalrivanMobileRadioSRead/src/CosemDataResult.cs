/*
 * Pairs a decoded COSEM data type with its value; it is held as ICosemDataResult so that results
 * of different value types share one list.
 */
using System;
namespace Galrivan.Mobile.Radio.SRead
{
    public class CosemDataResult<T> : ICosemDataResult
    {
        public CosemDataResult(DataType type, T value)
        {
            Type = type;
            Value = value;
        }
        public DataType Type { get; }
        public T Value { get; set; }
    }
}
