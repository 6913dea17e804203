/*
 * Serializes a T[] as a MessagePack array header holding the element count, followed by each
 * element written by the resolver's formatter for T, and reads the same layout back; null maps to
 * nil in both directions. Both directions return the total number of bytes written or read,
 * counted from the starting offset.
 */
using System;

namespace MessagePack.Formatters
{
    // Array Formatter.

    // Serializer/Deserialzier should be called from generetaed emitter for avoid array boxing
    // and use FormatterResolverExtensions.GetSerializeMethodInfo/GetDeserializeMethodInfo for get methodinfo because of internal type.
    public sealed class ArrayFormatter<T> : IMessagePackFormatter<T[]>
    {
        public int Serialize(ref byte[] bytes, int offset, T[] value, IFormatterResolver formatterResolver)
        {
            if (value == null) return MessagePackBinary.WriteNil(ref bytes, offset);

            var startOffset = offset;
            var formatter = formatterResolver.GetFormatterWithVerify<T>();

            offset += MessagePackBinary.WriteArrayHeader(ref bytes, offset, value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                offset += formatter.Serialize(ref bytes, offset, value[i], formatterResolver);
            }
            // Header bytes plus every element's bytes; for example, a one-byte header and three
            // one-byte ints give 4.
            return offset - startOffset;
        }

        public T[] Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
        {
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                // Nil occupies a single byte.
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var formatter = formatterResolver.GetFormatterWithVerify<T>();

            var len = MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
            offset += readSize;

            // Each element needs at least one byte, so a count above the remaining bytes cannot be
            // valid, and it is rejected before allocating; for example, 1000 claimed with 3 bytes
            // left throws.
            if (len < 0 || len > bytes.Length - offset)
            {
                throw new InvalidOperationException("Array length exceeds the remaining bytes.");
            }

            var array = new T[len];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = formatter.Deserialize(bytes, offset, formatterResolver, out readSize);
                offset += readSize;
            }
            // readSize was reused for each element, so it is reset here to the whole span.
            readSize = offset - startOffset;
            return array;
        }
    }
}
