/*
 * Frames socket messages as a binary envelope around a command id and a JSON or MessagePack
 * payload. Serialize writes the V2 layout with a JSON body. Unpack reads V2 frames and also an
 * older layout that may start with a client-id tag, and keeps the payload as raw bytes.
 * Deserialize turns those bytes, or an already typed data object, into the requested type, using
 * the serializerType that the unpack methods set to pick its reader.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Msgpack;

public class SocketMsg {
    private const byte CID_TAG = 0xFF;
    private const int TAG_SIZE = 1;
    private const int CID_SIZE = 2;
    private const int REDIS_SERVER_ID_SIZE = 4;

    public enum SerializerType : byte {
        JSON = 1,
        MSGPACK = 2,
        V2 = 4,
    }

    private const byte V2_TAG = 0xFD;
    /// <summary>
    /// V2 header: a tag byte, a 2-byte count of player ids, then 0 or 1 flags for whether a server
    /// id and a client id follow.
    /// </summary>
    private const int SIZE_HEADER = 5;
    private const int SIZE_CMD = 2;
    private const int SIZE_PLAYER_ID = 4;
    private const int SIZE_SERVER_ID = 6;
    private const int SIZE_CID = 2;

    public ushort cid;
    public SocketCmd cmd;
    public byte[] serverID;
    public object data;
    public SocketMsg(SocketCmd cmd, object data, ushort cid = 0, byte[] serverID = null) {
        this.cid = cid;
        this.cmd = cmd;
        this.serverID = serverID;
        this.data = data;
    }
    public SerializerType serializerType { get; private set; }

    public byte[] Serialize() {
        MemoryStream ms = new MemoryStream();
        JsonWriter writer = new JsonTextWriter(new StreamWriter(ms));
        JsonSerializer serializer = new JsonSerializer();
        serializer.Serialize(writer, data);
        writer.Flush();

        int server_id_exist = serverID == null ? 0 : 1;
        int has_cid = cid == 0 ? 0 : 1;
        // Example: with serverID, a nonzero cid and a 10-byte JSON body, 5+2+6+2+10 = 25 bytes.
        // Header bytes 1 and 2, the player-id count, are written as zero.
        var bytes = new byte[SIZE_HEADER + SIZE_CMD + SIZE_SERVER_ID * server_id_exist + SIZE_CID * has_cid + ms.Length];
        bytes[0] = V2_TAG;
        bytes[1] = bytes[2] = 0;
        bytes[3] = (byte)server_id_exist;
        bytes[4] = (byte)has_cid;
        int dstOffset = SIZE_HEADER;
        // Multi-byte fields are copied from ushort arrays, so they come out in the machine's byte
        // order, the same order the unpack methods read them in.
        System.Buffer.BlockCopy(new ushort[] { (ushort)cmd }, 0, bytes, dstOffset, SIZE_CMD);
        dstOffset += SIZE_CMD;
        if (server_id_exist > 0) {
            // Only the first six bytes of serverID are sent; it must be at least that long.
            System.Buffer.BlockCopy(serverID, 0, bytes, dstOffset, SIZE_SERVER_ID);
        }
        dstOffset += SIZE_SERVER_ID * server_id_exist;
        if (has_cid > 0) {
            System.Buffer.BlockCopy(new ushort[] { cid }, 0, bytes, dstOffset, SIZE_CID);
        }
        dstOffset += SIZE_CID * has_cid;
        ms.Seek(0, SeekOrigin.Begin);
        // Reading back from position 0 copies the whole flushed JSON body to the end of the frame.
        ms.Read(bytes, dstOffset, (int)ms.Length);
        return bytes;
    }

    public static SocketMsg Unpack(byte[] message) {
        byte command = message[0];
        if (command == V2_TAG) {
            return UnpackV2(message);
        }
        int dstOffset = 0;
        ushort cid = 0;
        // Old layout: an optional 0xFF tag with a 2-byte cid, then cmd and a server-id count of 0
        // or 1 as ushorts, a 4-byte server id if the count is 1, then a payload whose first byte
        // names its serializer.
        if (command == CID_TAG) {
            dstOffset = TAG_SIZE + CID_SIZE;
            ushort[] tmp = new ushort[1];
            System.Buffer.BlockCopy(message, TAG_SIZE, tmp, 0, CID_SIZE);
            cid = tmp[0];
        }
        var ushorts = new ushort[2];
        int count = ushorts.Length * 2;
        System.Buffer.BlockCopy(message, dstOffset, ushorts, 0, count);
        ushort cmd = ushorts[0];
        ushort serverSize = ushorts[1];
        if (serverSize > 1) {
            throw new FormatException();
        }
        int serverIDSize = serverSize * REDIS_SERVER_ID_SIZE;
        int copyFromByte = dstOffset + count + serverIDSize;
        int dataLen = message.Length - copyFromByte;
        byte[] copiedBytes = new byte[dataLen];
        System.Buffer.BlockCopy(message, copyFromByte, copiedBytes, 0, dataLen);
        return new SocketMsg((SocketCmd)cmd, copiedBytes, cid) {
            serializerType = (SerializerType)copiedBytes[0]
        };
    }

    public static SocketMsg UnpackV2(byte[] message) {
        if (message.Length < SIZE_HEADER + SIZE_CMD) {
            throw new FormatException();
        }
        ushort[] tmp = new ushort[1];
        System.Buffer.BlockCopy(message, 1, tmp, 0, 2);
        ushort serverIdListLen = tmp[0];
        byte hasServerID = message[3];
        byte hasCID = message[4];
        if (hasServerID > 1 || hasCID > 1) {
            throw new FormatException();
        }
        // Everything but the payload. For example, with a count of 2 and both a server id and a
        // cid present, 5+2+8+6+2 = 23 bytes, so a 30-byte frame carries 7 payload bytes.
        int notDataLen = SIZE_HEADER + SIZE_CMD + SIZE_PLAYER_ID * serverIdListLen + SIZE_SERVER_ID * hasServerID + SIZE_CID * hasCID;
        int dataLen = message.Length - notDataLen;
        if (dataLen < 0) {
            throw new FormatException();
        }
        int dstOffset = SIZE_HEADER;
        System.Buffer.BlockCopy(message, dstOffset, tmp, 0, SIZE_CMD);
        ushort cmd = tmp[0];
        dstOffset += SIZE_CMD;
        dstOffset += SIZE_PLAYER_ID * serverIdListLen;
        dstOffset += SIZE_SERVER_ID * hasServerID;
        ushort cid = 0;
        if (hasCID == 1) {
            System.Buffer.BlockCopy(message, dstOffset, tmp, 0, SIZE_CID);
            cid = tmp[0];
        }
        dstOffset += SIZE_CID * hasCID;
        byte[] copiedBytes = null;
        // An empty payload leaves data null, and Deserialize returns default(T) for it.
        if (dataLen > 0) {
            copiedBytes = new byte[dataLen];
            System.Buffer.BlockCopy(message, dstOffset, copiedBytes, 0, dataLen);
        }
        return new SocketMsg((SocketCmd)cmd, copiedBytes, cid) {
            serializerType = SerializerType.V2
        };
    }

    public T Deserialize<T>() {
        // Data set by a local constructor call is returned as-is when it already has type T; any
        // other data must be raw bytes from the unpack methods.
        if(data is T) {
            return (T)data;
        }
        byte[] raw = (byte[])data;
        if (raw == null) {
            return default(T);
        }
        // Old-layout payloads start with the serializer byte, which is skipped here; V2 payloads
        // have no such byte and are read as JSON.
        int offset = serializerType == SerializerType.V2 ? 0 : 1;
        MemoryStream ms = new MemoryStream(raw, offset, raw.Length - offset);
        JsonReader reader;
        if (serializerType == SerializerType.MSGPACK) {
            reader = new MessagePackReader(ms);
        } else {
            reader = new JsonTextReader(new StreamReader(ms));
        }
        JsonSerializer serializer = new JsonSerializer();
        T ret = serializer.Deserialize<T>(reader);
        return ret;
    }
}
