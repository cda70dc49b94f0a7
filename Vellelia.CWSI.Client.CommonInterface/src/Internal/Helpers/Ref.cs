namespace Vellelia.CWSI.Client.CommonInterface.Internal.Helpers
{
    /// <summary>
    /// Boxes a value so that a missing result (null) can be told apart from a default value.
    /// </summary>
    internal class Ref<T>
    {
        internal Ref(T value)
        {
            Value = value;
        }

        internal T Value { get; private set; }
    }
}
