/*
 * Sends one ICMP echo request over a raw IPv4 socket and reports whether a matching echo reply
 * arrives within about a second. PingHost resolves the target and fills an IcmpPacket. It
 * serializes the packet with Serialize into a 32-byte buffer, passes that buffer to checksum as
 * 16-bit words, stores the result and serializes again, then sends and reads replies until one
 * matches or time runs out. Serialize and checksum are static and use only their arguments; the
 * socket belongs to one PingHost call and is closed in its finally block. Resolution errors,
 * socket exceptions and receive timeouts all end in false.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace dranovex.tool
{
    /// <summary>
    /// ping工具
    /// </summary>
    public class ping_tool
    {
        /// <summary>
        /// ping主机
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool PingHost(string host)
        {
            Socket socket = null;
            try
            {
                IPHostEntry hostEntry;
                int nBytes = 0, dwStart = 0, dwStop = 0;
                // The operating system can refuse raw ICMP sockets without elevated rights; the
                // resulting exception is caught below and the call returns false.
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
                // Both timeouts are 1000 ms; a ReceiveFrom that waits that long throws, which also
                // ends in the catch.
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
                try
                {
                    hostEntry = Dns.GetHostByName(host);
                }
                catch (Exception)
                {
                    return false;
                }
                // 创建目标节点.
                IPEndPoint destination = new IPEndPoint(hostEntry.AddressList[0], 0);
                // Only the first resolved address is pinged, and replies are later compared
                // against it.
                EndPoint dest = destination;
                // 获取主机IP地址。
                hostEntry = Dns.GetHostByName(Dns.GetHostName());
                // 创建最近的节点.
                IPEndPoint sender = new IPEndPoint(hostEntry.AddressList[0], 0);
                // senderRemote is passed by ref to ReceiveFrom, which overwrites it with each
                // reply's source address.
                EndPoint senderRemote = sender;
                int PingSize = 0;
                // 创建ICMP 数据包
                IcmpPacket icmpPacket = new IcmpPacket();
                icmpPacket.Type = 8;      // ICMP请求 类型 8为请求,0为回应.
                icmpPacket.SubCode = 0;
                icmpPacket.CheckSum = 0;
                icmpPacket.Identifier = 45;
                icmpPacket.SequenceNumber = 0;
                int PingData = 24; // 决定ICMP 包为32字节大 (24数据 + 8ICMP包头)
                icmpPacket.Data = new Byte[PingData];
                // 初始化发送包.
                for (int i = 0; i < PingData; i++)
                {
                    icmpPacket.Data[i] = (byte)'#';
                }
                // 4 + 4 + 24 = 32: type, code and checksum take four bytes, identifier and
                // sequence number four more, then the 24-byte payload; Serialize returns -1 if the
                // length it writes differs.
                PingSize = 4 + 4 + PingData;     // Add the byte size of the packet header.
                Byte[] buffer = new Byte[PingSize]; // 这是将要发送的封包
                int cbPingData = 0;
                // The first pass serializes with CheckSum 0, because the checksum is computed over
                // the packet with that field zeroed.
                cbPingData = Serialize(icmpPacket, buffer, PingSize, PingData);
                if (cbPingData == -1)
                {
                    return false;
                }
                // 校验和按16位计算,个数为字节数/2.
                double dChecksumCnt = cbPingData / 2.0;
                // For the 32-byte packet this gives 16 words.
                int intCeilCheckSum = (int)Math.Ceiling(dChecksumCnt);
                UInt16[] intCheckSum = new UInt16[intCeilCheckSum];
                // 把2个字节数组数据转换为一个16位，累加检查整个包.
                int i2 = 0;
                for (int i1 = 0; i1 < intCeilCheckSum; i1++)
                {
                    // Words are read in the machine's byte order, the same order Serialize writes
                    // fields in; the ones'-complement sum comes out correct in either order once
                    // it is written back the same way.
                    intCheckSum[i1] = BitConverter.ToUInt16(buffer, i2);
                    i2 += 2;
                }
                icmpPacket.CheckSum = checksum(intCheckSum, intCeilCheckSum);
                // 现在生成一个带校验和的包.
                Byte[] sendbuf = new Byte[PingSize];
                // The second pass writes the same bytes with the checksum filled in.
                cbPingData = Serialize(icmpPacket, sendbuf, PingSize, PingData);
                if (cbPingData == -1)
                {
                    return false;
                }
                //开始Ping
                dwStop = Environment.TickCount;
                // 发送到目标主机.
                if ((nBytes = socket.SendTo(sendbuf, PingSize, SocketFlags.None, dest)) == -1)
                {
                    return false;
                }
                Byte[] rebuf = new Byte[256];
                nBytes = 0;
                Boolean bContinue = true;
                while (bContinue)
                {
                    // 开始接收响应.
                    nBytes = socket.ReceiveFrom(rebuf, 256, SocketFlags.None, ref senderRemote);
                    if (nBytes == -1)
                    {
                        return false;
                    }
                    // The raw socket sees every ICMP packet, so only an echo reply (type 0) from the
                    // destination that carries this request's identifier counts.
                    int ipHeader = (rebuf[0] & 0x0F) * 4;
                    // The low nibble of the first IP byte gives the header length in 32-bit words:
                    // 0x45 means 5 × 4 = 20 bytes, so the ICMP type is rebuf[20] and the
                    // identifier is at bytes 24 and 25, read in the byte order it was written in.
                    if (nBytes >= ipHeader + 8 && rebuf[ipHeader] == 0 && BitConverter.ToUInt16(rebuf, ipHeader + 4) == icmpPacket.Identifier
                        && ((IPEndPoint)senderRemote).Address.Equals(destination.Address))
                    {
                        dwStart = Environment.TickCount;
                        return true;
                    }
                    // Replies that don't match send the loop round again; once more than 1000 ms
                    // have passed since sending, the call gives up. If nothing arrives at all, the
                    // receive timeout exception ends the call instead.
                    int timeout = Environment.TickCount - dwStop;
                    if (timeout > 1000)
                    {
                        return false;
                    }
                }
                socket.Close();
                return false;
            }
            catch (Exception ex)
            {
                log.log_tool.add_log(ex.Message + "\n" + ex.StackTrace);
                Console.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                // Every way out closes the socket.
                if (socket != null)
                {
                    socket.Close();
                }
            }
        }
        //
        //Serialize() - 返回序列化ICMP包的大小
        //
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int Serialize(IcmpPacket packet, byte[] Buffer, int PacketSize, int PingData)
        {
            // Fields go out in header order at offsets 0 (type), 1 (code), 2 (checksum), 4
            // (identifier), 6 (sequence) and 8 (payload), with multi-byte fields in BitConverter's
            // machine byte order. The result is the byte count, or -1 when that count is not
            // PacketSize; a Buffer or Data array too short for the copy makes Array.Copy throw
            // first.
            int cbReturn = 0;
            // 序列化ICMP PACKET.
            int intStart = 0;
            byte[] btyPacketType = new byte[1] { packet.Type };
            byte[] btyPacketSubCode = new byte[1] { packet.SubCode };
            byte[] btyPacketCheckSum = BitConverter.GetBytes(packet.CheckSum);
            byte[] btyPacketID = BitConverter.GetBytes(packet.Identifier);
            byte[] btyPacketSeq = BitConverter.GetBytes(packet.SequenceNumber);
            Array.Copy(btyPacketType, 0, Buffer, intStart, btyPacketType.Length);
            intStart += btyPacketType.Length;
            Array.Copy(btyPacketSubCode, 0, Buffer, intStart, btyPacketSubCode.Length);
            intStart += btyPacketSubCode.Length;
            Array.Copy(btyPacketCheckSum, 0, Buffer, intStart, btyPacketCheckSum.Length);
            intStart += btyPacketCheckSum.Length;
            Array.Copy(btyPacketID, 0, Buffer, intStart, btyPacketID.Length);
            intStart += btyPacketID.Length;
            Array.Copy(btyPacketSeq, 0, Buffer, intStart, btyPacketSeq.Length);
            intStart += btyPacketSeq.Length;
            Array.Copy(packet.Data, 0, Buffer, intStart, PingData);
            intStart += PingData;
            if (intStart != PacketSize)
            {
                cbReturn = -1;
                return cbReturn;
            }
            cbReturn = intStart;
            return cbReturn;
        }
        /// <summary>
        /// 计算16位校验和
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        /// <returns></returns>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UInt16 checksum(UInt16[] buffer, int size)
        {
            // Sums the first size words into an int, folds the carries back twice and complements
            // the result. Example: 0xFFFF + 0x0002 = 0x10001, folded to 0x0002 and complemented to
            // 0xFFFD. A size larger than the array throws.
            int cksum = 0, index = 0;
            while (size > 0)
            {
                cksum += buffer[index];
                index++;
                size--;
            }
            cksum = (cksum >> 16) + (cksum & 0xFFFF);
            cksum += (cksum >> 16);
            return (UInt16)(~cksum);
        }
        /// <summary>
        /// ICMP包
        /// </summary>
        public class IcmpPacket
        {
            public byte Type; // 类型
            public byte SubCode; // 小代码
            public UInt16 CheckSum; // 校验和
            /// <summary>
            /// PingHost sets 45 and accepts only replies that carry it back at the same offset.
            /// </summary>
            public UInt16 Identifier; // 唯一的标识符
            public UInt16 SequenceNumber; // 序列号
            public byte[] Data; // 数据
        };
    };
}
