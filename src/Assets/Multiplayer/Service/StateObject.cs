/*
 * Holds one asynchronous receive: the socket being read and the 65536-byte buffer the read fills.
 * Receive creates a new one for every BeginReceive.
 */
using System.Net.Sockets;
using System.Text;

namespace Assets.Multiplayer.Service
{
    
    class StateObject {
        public StateObject() {
            BufferSize = 65536;
            Buffer = new byte[BufferSize];
            Data = new StringBuilder();
        }
        public Socket WorkSocket { get; set; }
        public static int BufferSize { get; private set; }
        public byte[] Buffer { get; private set; }
        public StringBuilder Data { get; private set; }
    }
}
