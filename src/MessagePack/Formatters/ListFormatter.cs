using System;
using System.Collections.Generic;

namespace MessagePack.Formatters
{
    // List
    // Serializer/Deserialzier should be called from generetaed emitter for avoid List<T> boxing
    // and use FormatterResolverExtensions.GetSerializeMethodInfo/GetDeserializeMethodInfo for get methodinfo because of internal type.
    public sealed class ListFormatter<T> : IMessagePackFormatter<List<T>>
    {
        public int Serialize(ref byte[] bytes, int offset, List<T> value, IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return MessagePackBinary.WriteNil(ref bytes, offset);
            }
            else
            {
                var startOffset = offset;
                var formatter = formatterResolver.GetFormatterWithVerify<T>();

                // Count is read once and used for both the header and the loop.
                var len = value.Count;
                offset += MessagePackBinary.WriteArrayHeader(ref bytes, offset, len);
                for (int i = 0; i < len; i++)
                {
                    offset += formatter.Serialize(ref bytes, offset, value[i], formatterResolver);
                }

                return offset - startOffset;
            }
        }

        public List<T> Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
        {
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                // Nil is one byte.
                readSize = 1;
                return null;
            }
            else
            {
                var startOffset = offset;
                var formatter = formatterResolver.GetFormatterWithVerify<T>();

                var len = MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                offset += readSize;

                // Every element takes at least one byte, so a count above the bytes left cannot be
                // valid and is rejected before the list is allocated; for example, 500 claimed
                // with 20 bytes left throws.
                if (len < 0 || len > bytes.Length - offset)
                {
                    throw new InvalidOperationException("Array length exceeds the remaining bytes.");
                }

                // Capacity is preset to the checked count, so Add never has to regrow the list.
                var list = new List<T>(len);
                for (int i = 0; i < len; i++)
                {
                    list.Add(formatter.Deserialize(bytes, offset, formatterResolver, out readSize));
                    offset += readSize;
                }

                // readSize held only the last element's size, so it is set here to the whole span.
                readSize = offset - startOffset;
                return list;
            }
        }
    }
}
