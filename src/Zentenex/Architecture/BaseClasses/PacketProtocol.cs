using System;
using System.Net;

namespace Zentenex.Architecture.BaseClasses
{
    /// <summary>
    /// Length-prefixed framing over a byte stream: each message is a 4-byte little-endian length
    /// followed by that many bytes. DataReceived accepts the stream in pieces of any size and
    /// raises MessageArrived once per whole message.
    /// </summary>
    public class PacketProtocol
    {
        private const int LengthSize = sizeof(int);

        private readonly int _maxMessageSize;
        private readonly byte[] _lengthBuffer = new byte[LengthSize];
        private byte[] _dataBuffer;
        private int _bytesReceived;

        public Action<byte[]> MessageArrived { get; set; }

        /// <param name="maxMessageSize">Largest accepted message; zero or less accepts any size.</param>
        public PacketProtocol(int maxMessageSize)
        {
            _maxMessageSize = maxMessageSize;
        }

        public static byte[] WrapMessage(byte[] message)
        {
            var lengthPrefix = BitConverter.GetBytes(message.Length);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(lengthPrefix);

            var result = new byte[LengthSize + message.Length];
            Buffer.BlockCopy(lengthPrefix, 0, result, 0, LengthSize);
            Buffer.BlockCopy(message, 0, result, LengthSize, message.Length);
            return result;
        }

        /// <summary>
        /// Drops a partly received message, as when the connection is closed.
        /// </summary>
        public void ClearBuffers()
        {
            _dataBuffer = null;
            _bytesReceived = 0;
        }

        /// <exception cref="ProtocolViolationException">The length prefix is negative or above
        /// the maximum.</exception>
        public void DataReceived(byte[] data)
        {
            var offset = 0;
            while (offset < data.Length)
            {
                var target = _dataBuffer ?? _lengthBuffer;
                var count = Math.Min(target.Length - _bytesReceived, data.Length - offset);
                Buffer.BlockCopy(data, offset, target, _bytesReceived, count);
                _bytesReceived += count;
                offset += count;

                if (_bytesReceived != target.Length)
                    continue;

                if (_dataBuffer == null)
                    OnLengthRead();
                else
                    OnMessageRead();
            }

            // A zero-length message whose prefix ended the piece is complete as well.
            if (_dataBuffer != null && _dataBuffer.Length == 0)
                OnMessageRead();
        }

        private void OnLengthRead()
        {
            var lengthBytes = (byte[])_lengthBuffer.Clone();
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(lengthBytes);

            var length = BitConverter.ToInt32(lengthBytes, 0);
            if (length < 0)
                throw new ProtocolViolationException("Message length is less than zero: " + length);
            if (_maxMessageSize > 0 && length > _maxMessageSize)
                throw new ProtocolViolationException("Message length " + length + " is larger than the maximum " + _maxMessageSize);

            _dataBuffer = new byte[length];
            _bytesReceived = 0;
        }

        private void OnMessageRead()
        {
            var message = _dataBuffer;
            _dataBuffer = null;
            _bytesReceived = 0;
            MessageArrived?.Invoke(message);
        }
    }
}
