namespace _Common.Signals
{
    /// <summary>
    /// A value carried by a signal. Two boxes of equal values are equal.
    /// </summary>
    public struct IValue<T>
    {
        public T Value;

        public IValue(T value)
        {
            Value = value;
        }
    }
}
