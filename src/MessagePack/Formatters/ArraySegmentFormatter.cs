/*
 * Writes an ArraySegment<T> as a MessagePack array of only its Count elements, starting at Offset
 * in the backing array, and reads one back as a segment over a fresh array. A segment with no
 * backing array is written as nil and read back as a default segment.
 */
using System;

namespace MessagePack.Formatters
{
    // ArraySegment
    public sealed class ArraySegmentFormatter<T> : IMessagePackFormatter<ArraySegment<T>>
    {
        public int Serialize(ref byte[] bytes, int offset, ArraySegment<T> value, IFormatterResolver formatterResolver)
        {
            if (value.Array == null)
            {
                return MessagePackBinary.WriteNil(ref bytes, offset);
            }
            else
            {
                var startOffset = offset;
                var formatter = formatterResolver.GetFormatterWithVerify<T>();

                offset += MessagePackBinary.WriteArrayHeader(ref bytes, offset, value.Count);
                var target = value.Array;
                // A segment with Offset 2 and Count 3 over a 10-element array writes a header of 3
                // and then elements 2, 3 and 4.
                for (int i = 0; i < value.Count; i++)
                {
                    var v = target[value.Offset + i];
                    offset += formatter.Serialize(ref bytes, offset, v, formatterResolver);
                }

                return offset - startOffset;
            }
        }

        public ArraySegment<T> Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
        {
            // general deserialize call after byte[] cast and reconstruct.

            // returns nil.
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return default(ArraySegment<T>);
            }
            else
            {
                // Delegates to the resolver's T[] formatter, which also sets readSize.
                var array = formatterResolver.GetFormatterWithVerify<T[]>().Deserialize(bytes, offset, formatterResolver, out readSize);
                // The result always starts at 0 and covers the whole new array; the original
                // offset is not kept.
                return new ArraySegment<T>(array, 0, array.Length);
            }
        }
    }
}
