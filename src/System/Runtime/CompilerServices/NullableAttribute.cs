/*
 * Internal attribute that records nullability as a byte array in NullableFlags. The single-byte
 * constructor wraps its value in a one-element array, while the array constructor stores the given
 * array itself.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
        AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
        AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte value) => NullableFlags = new byte[] { value };

        public NullableAttribute(byte[] value) => NullableFlags = value;
    }
}
