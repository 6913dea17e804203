using System;
using MessagePack.Resolvers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MessagePack
{
    /// <summary>
    /// The serializer entry points the socket client uses: Serialize writes a value with the standard resolver,
    /// and ToNewtoonJson reads a MessagePack block straight into a Newtonsoft JToken. Internal, so it is seen only
    /// inside this assembly, where it stands before the package's MessagePackSerializer.
    /// </summary>
    internal static class MessagePackSerializer
    {
        public static byte[] Serialize<T>(T obj)
        {
            var resolver = StandardResolver.Instance;
            var bytes = new byte[64];
            var size = resolver.GetFormatterWithVerify<T>().Serialize(ref bytes, 0, obj, resolver);
            return MessagePackBinary.FastCloneWithResize(bytes, size);
        }

        /// <summary>
        /// Maps become JObjects (keys that are not strings are written as JSON text), arrays JArrays, binary a bytes
        /// value, the timestamp extension a DateTime and any other extension an array of its type code and bytes.
        /// </summary>
        public static JToken ToNewtoonJson(byte[] bytes)
        {
            int readSize;
            return ReadToken(bytes, 0, out readSize);
        }

        private static JToken ReadToken(byte[] bytes, int offset, out int readSize)
        {
            switch (MessagePackBinary.GetMessagePackType(bytes, offset))
            {
                case MessagePackType.Nil:
                    MessagePackBinary.ReadNil(bytes, offset, out readSize);
                    return JValue.CreateNull();
                case MessagePackType.Boolean:
                    return new JValue(MessagePackBinary.ReadBoolean(bytes, offset, out readSize));
                case MessagePackType.Integer:
                    // Only uint64 can hold a value past long.MaxValue.
                    if (bytes[offset] == MessagePackCode.UInt64)
                    {
                        return new JValue(MessagePackBinary.ReadUInt64(bytes, offset, out readSize));
                    }
                    return new JValue(MessagePackBinary.ReadInt64(bytes, offset, out readSize));
                case MessagePackType.Float:
                    if (bytes[offset] == MessagePackCode.Float32)
                    {
                        return new JValue(MessagePackBinary.ReadSingle(bytes, offset, out readSize));
                    }
                    return new JValue(MessagePackBinary.ReadDouble(bytes, offset, out readSize));
                case MessagePackType.String:
                    return new JValue(MessagePackBinary.ReadString(bytes, offset, out readSize));
                case MessagePackType.Binary:
                    return new JValue(MessagePackBinary.ReadBytes(bytes, offset, out readSize));
                case MessagePackType.Array:
                {
                    var startOffset = offset;
                    var count = MessagePackBinary.ReadArrayHeader(bytes, offset, out readSize);
                    offset += readSize;
                    var array = new JArray();
                    for (int i = 0; i < count; i++)
                    {
                        array.Add(ReadToken(bytes, offset, out readSize));
                        offset += readSize;
                    }
                    readSize = offset - startOffset;
                    return array;
                }
                case MessagePackType.Map:
                {
                    var startOffset = offset;
                    var count = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
                    offset += readSize;
                    var map = new JObject();
                    for (int i = 0; i < count; i++)
                    {
                        var key = ReadToken(bytes, offset, out readSize);
                        offset += readSize;
                        var value = ReadToken(bytes, offset, out readSize);
                        offset += readSize;
                        // A repeated key keeps its last value.
                        map[key.Type == JTokenType.String ? (string)key : key.ToString(Formatting.None)] = value;
                    }
                    readSize = offset - startOffset;
                    return map;
                }
                case MessagePackType.Extension:
                    if (MessagePackBinary.ReadExtensionFormatHeader(bytes, offset, out readSize).TypeCode == ReservedMessagePackExtensionTypeCode.DateTime)
                    {
                        return new JValue(MessagePackBinary.ReadDateTime(bytes, offset, out readSize));
                    }
                    var extension = MessagePackBinary.ReadExtensionFormat(bytes, offset, out readSize);
                    return new JArray(extension.TypeCode, extension.Data);
                default:
                    throw new InvalidOperationException("Invalid MessagePack code " + bytes[offset] + " at offset " + offset + ".");
            }
        }
    }
}
