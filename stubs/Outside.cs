// Stand-ins for small pieces of outside code: the anti-cheat bool (kept plainly), Unity's compression
// namespace (handed on to System.IO.Compression), the MessagePack reader for Json.NET (handed on to the
// MessagePack package) and an effect script.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool
    {
        private bool value;
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { value = value }; }
        public static implicit operator bool(ObscuredBool obscured) { return obscured.value; }
    }
}

namespace Unity.IO.Compression
{
    public enum CompressionMode { Decompress, Compress }

    public class DeflateStream : System.IO.Compression.DeflateStream
    {
        public DeflateStream(Stream stream, CompressionMode mode) : base(stream, (System.IO.Compression.CompressionMode)mode) { }
    }
}

namespace Newtonsoft.Msgpack
{
    /// <summary>Reads a MessagePack stream as JSON tokens.</summary>
    public class MessagePackReader : JsonTextReader
    {
        public MessagePackReader(Stream stream) : base(new StringReader(ToJson(stream))) { }

        private static string ToJson(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return MessagePack.MessagePackSerializer.ConvertToJson(ms.ToArray());
        }
    }
}

public class SM_trailFadeCharp : MonoBehaviour
{
    public float stayTime;
}
