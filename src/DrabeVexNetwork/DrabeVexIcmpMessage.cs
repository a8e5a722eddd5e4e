/*
 * Builds and reads ICMP messages as one byte array: an 8-byte header (type, code, checksum,
 * identifier, sequence) followed by the payload. One constructor copies received bytes as they
 * are. The other assembles a message from fields and writes the checksum last, once every other
 * byte is in place. The properties decode fields straight from that array, and IPStatus maps type
 * and code pairs to the framework's IPStatus values.
 */
using System;
using System.Net.NetworkInformation;

namespace DrareBex.DrabeVexNetwork
{
    public class DrabeVexIcmpMessage
    {
        private byte[] bytes;

        /// <summary>
        /// Copies size bytes starting at offset, so later changes to the source buffer do not reach
        /// this message; no checksum is checked.
        /// </summary>
        public DrabeVexIcmpMessage(byte[] bytes, int offset, int size)
        {
            this.bytes = new byte[size];
            Buffer.BlockCopy(bytes, offset, this.bytes, 0, size);
        }

        public DrabeVexIcmpMessage(byte type, byte code,
            ushort identifier, ushort sequence,
            byte[] data)
        {
            // The new array starts zeroed, so bytes 2 and 3 are still 0 when the checksum is
            // summed, as the checksum requires.
            bytes = new byte[data.Length + 8];
            bytes[0] = type;
            bytes[1] = code;
            // checksum port
            bytes[4] = (byte)(identifier & 0xFF);
            bytes[5] = (byte)(identifier >> 8);
            // Identifier and sequence are both written low byte first, the order the Identifier
            // and Sequence getters read back.
            bytes[6] = (byte)(sequence & 0xFF);
            bytes[7] = (byte)(sequence >> 8);
            Buffer.BlockCopy(data, 0, bytes, 8, data.Length);
            // checksum
            ushort chksum = ComputeChecksum(bytes);
            // The sum is taken over little-endian words and stored low byte first. Swapping the
            // bytes of every word only swaps the bytes of a ones' complement sum, so this gives
            // the same bytes as a network-order sum.
            bytes[2] = (byte)(chksum & 0xFF);
            bytes[3] = (byte)(chksum >> 8);
        }

        public byte Type
        {
            get { return bytes[0]; }
        }

        public byte Code
        {
            get { return bytes[1]; }
        }

        public ushort Identifier
        {
            get { return (ushort)(bytes[4] + (bytes[5] << 8)); }
        }

        public ushort Sequence
        {
            get { return (ushort)(bytes[6] + (bytes[7] << 8)); }
        }

        public byte[] Data
        {
            get
            {
                byte[] data = new byte[bytes.Length - 8];
                Buffer.BlockCopy(bytes, 8, data, 0, data.Length);
                return data;
            }
        }

        public byte[] GetBytes()
        {
            // Returns the internal array itself, not a copy, so writing to it changes this
            // message.
            return bytes;
        }

        private ushort ComputeChecksum(byte[] data)
        {
            uint chksum = 0;
            // Pairs bytes into little-endian 16-bit words and pads an odd last byte with 0: bytes
            // 08 00 12 34 0B sum to 0x0008 + 0x3412 + 0x000B = 0x3425, and the result is ~0x3425 =
            // 0xCBDA.
            for (int pos = 0; pos < data.Length; pos += 2)
            {
                int second;
                if (pos + 1 >= data.Length)
                {
                    second = 0;
                }
                else { second = data[pos + 1]; }
              
                ushort value = (ushort)second;
                value <<= 8;
                value += data[pos];
                chksum += value;
            }
            // Folds the carry twice, because the first fold can carry once more.
            chksum = (chksum >> 16) + (chksum & 0xffff);
            chksum += (chksum >> 16);
            return (ushort)~chksum;
        }

        public IPStatus IPStatus
        {
            get
            {
                // Unlisted codes under types 3 and 11 fall through to Unknown, as do unlisted
                // types; an echo request (type 8) maps to Success just like an echo reply (type
                // 0).
                switch (Type)
                {
                    case 0:
                        return IPStatus.Success;
                    case 3:
                        switch (Code)
                        {
                            case 0:
                                return IPStatus.DestinationNetworkUnreachable;
                            case 1:
                                return IPStatus.DestinationHostUnreachable;
                            case 2:
                                return IPStatus.DestinationProtocolUnreachable;
                            case 3:
                                return IPStatus.DestinationPortUnreachable;
                            case 4:
                                return IPStatus.BadOption;
                            case 5:
                                return IPStatus.BadRoute;
                        }
                        break;
                    case 11:
                        switch (Code)
                        {
                            case 0:
                                return IPStatus.TimeExceeded;
                            case 1:
                                return IPStatus.TtlReassemblyTimeExceeded;
                        }
                        break;
                    case 12:
                        return IPStatus.ParameterProblem;

                    case 4:
                        return IPStatus.SourceQuench;

                    case 8:
                        return IPStatus.Success;
                }
                return IPStatus.Unknown;
            }
        }
    }
}
