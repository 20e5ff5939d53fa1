using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;

namespace calbeBex.Utilities
{
    public sealed class NetworkStackUtils
    {
        #region ENUMS      

        private const int MIB_TCP_STATE_CLOSED = 1, MIB_TCP_STATE_LISTEN = 2, MIB_TCP_STATE_SYN_SENT = 3, MIB_TCP_STATE_SYN_RCVD = 4, MIB_TCP_STATE_ESTAB = 5,
        MIB_TCP_STATE_FIN_WAIT1 = 6, MIB_TCP_STATE_FIN_WAIT2 = 7, MIB_TCP_STATE_CLOSE_WAIT = 8, MIB_TCP_STATE_CLOSING = 9, MIB_TCP_STATE_LAST_ACK = 10, MIB_TCP_STATE_TIME_WAIT = 11,
        MIB_TCP_STATE_DELETE_TCB = 12;      

        #endregion

        #region STRUCTURES

        public struct UDPConnectionsTable
        {
            public int Count;
            public UDPConnectionRow[] Table;
        }

        public struct UDPConnectionRow
        {
            public IPEndPoint Local;
            public int PID;
            public string ProcessName;
        }

        public struct TCPConnectionsTable
        {
            public int Count;
            public TCPConnectionRow[] Table;
        }

        public struct TCPConnectionRow
        {
            public string sState;
            public int iState;
            public IPEndPoint Local;
            public IPEndPoint Remote;
            public int PID;
            public string ProcessName;
        }      

        #endregion

        public TCPConnectionsTable TCPConnections;
        public UDPConnectionsTable UDPConnections;

        [MethodImpl(MethodImplOptions.NoInlining)] public void loadTcpConnections()
        {
            // Reset before querying so that a failed call yields Count 0 instead of the previous
            // snapshot.
            TCPConnections = new TCPConnectionsTable();

            try
            {
                // 2 is AF_INET, so only IPv4 endpoints are listed.
                int nAF = 2;                
                int tableSize = 20000;
                byte[] tableBuffer = new byte[tableSize];

                var ret = NativeMethods.GetExtendedTcpTable(tableBuffer, out tableSize, true, nAF, NativeMethods.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);

                // A nonzero result such as a too-small buffer writes the required size into
                // tableSize, so the second call uses an exact-size buffer; a second failure leaves
                // the table empty.
                if (ret != 0)
                {
                    tableBuffer = new byte[tableSize];
                    ret = NativeMethods.GetExtendedTcpTable(tableBuffer, out tableSize, true, nAF, NativeMethods.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);

                    if (ret != 0) return;                    
                }                

                int nOffset = 0;
                int nEntries = BitConverter.ToInt32(tableBuffer, nOffset);
                TCPConnections.Count = nEntries;
                TCPConnections.Table = new TCPConnectionRow[nEntries];
                // Each row after the 4-byte count is 24 bytes: state, local address, local port,
                // remote address, remote port and PID, 4 bytes each.
                nOffset += 4; // socketstates entries

                for (int i = 0; i < nEntries; i++)
                {
                    // Only the low byte of the 4-byte state field is read; states 1 to 12 fit in
                    // it on little-endian Windows.
                    TCPConnections.Table[i].sState = getTCPState(Convert.ToInt32(tableBuffer[nOffset]));
                    TCPConnections.Table[i].iState = Convert.ToInt32(tableBuffer[nOffset]);
                    nOffset += 4;
                    TCPConnections.Table[i].Local = BufferToIPEndPoint(tableBuffer,ref nOffset, false);
                    TCPConnections.Table[i].Remote = BufferToIPEndPoint(tableBuffer, ref nOffset, true);
                    TCPConnections.Table[i].PID = BufferToInt(tableBuffer, ref nOffset);                    
                }
            }
            catch (Exception ex)
            {
                Manager.logError("NetworkStackUtils.cs", "loadTcpConnections", "0022", "0022-0001", ex);
            }
        }          
      
        [MethodImpl(MethodImplOptions.NoInlining)] public List<TCPConnectionRow> getTcpConnections_byPID(int PID)
        {
            List<TCPConnectionRow> TempTCP = new List<TCPConnectionRow>();

            try
            {
                // After a failed load Table is null and Count is 0, so this guard keeps the loop
                // off the array.
                if (TCPConnections.Count > 0)
                {
                    for (int tih = 0; tih < TCPConnections.Count; tih++)
                    {
                        // Rows are structs, so the list gets copies and the snapshot stays
                        // unchanged.
                        if (PID == TCPConnections.Table[tih].PID) TempTCP.Add(TCPConnections.Table[tih]);
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("NetworkStackUtils.cs", "getTcpConnections_byPID", "0023", "0023-0001", ex);
            }

            return TempTCP;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void loadUdpConnections()
        {
            UDPConnections = new UDPConnectionsTable();

            try
            {
                int nAF = 2;
                int tableSize = 20000;
                byte[] tableBuffer = new byte[tableSize];

                var ret = NativeMethods.GetExtendedUdpTable(tableBuffer, out tableSize, true, nAF, NativeMethods.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0);

                if (ret != 0)
                {
                    tableBuffer = new byte[tableSize];
                    ret = NativeMethods.GetExtendedUdpTable(tableBuffer, out tableSize, true, nAF, NativeMethods.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0);

                    if (ret != 0) return;                 
                }                

                int nOffset = 0;
                int nEntries = BitConverter.ToInt32(tableBuffer, nOffset);
                UDPConnections.Count = nEntries;
                UDPConnections.Table = new UDPConnectionRow[nEntries];
                // Each UDP row after the count is 12 bytes: local address, local port and PID.
                nOffset += 4; // socketstates entries

                for (int i = 0; i < nEntries; i++)
                {
                    UDPConnections.Table[i].Local = BufferToIPEndPoint(tableBuffer, ref nOffset, false);
                    UDPConnections.Table[i].PID = BufferToInt(tableBuffer, ref nOffset);                    
                }
            }
            catch (Exception ex)
            {
                Manager.logError("NetworkStackUtils.cs", "loadUdpConnections", "0024", "0024-0001", ex);
            }
        }         

        [MethodImpl(MethodImplOptions.NoInlining)] public List<UDPConnectionRow> getUdpConnections_byPID(int PID)
        {
            List<UDPConnectionRow> TempUDP = new List<UDPConnectionRow>();

            try
            {
                if (UDPConnections.Count > 0)
                {
                    for (int uih = 0; uih < UDPConnections.Count; uih++)
                    {
                        if (PID == UDPConnections.Table[uih].PID) TempUDP.Add(UDPConnections.Table[uih]);
                    }
                }                
            }
            catch (Exception ex)
            {
                Manager.logError("NetworkStackUtils.cs", "getUdpConnections_byPID", "0025", "0025-0001", ex);
            }

            return TempUDP;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private ushort SwapPortBytes(uint a)
        {
            byte[] buf = new byte[2];

            try
            {
                buf[0] = Byte.Parse((a >> 8).ToString());
                buf[1] = Byte.Parse((a & 0xff).ToString());
            }
            catch {}

            return BitConverter.ToUInt16(buf, 0);
        }
      
        [MethodImpl(MethodImplOptions.NoInlining)] private string getTCPState(int iState)
        {
            // Unknown state values map to an empty string.
            string sRet = "";

            switch (iState)
            {
                case MIB_TCP_STATE_CLOSED: sRet = "COSE";
                    break;
                case MIB_TCP_STATE_LISTEN: sRet = "Pornito";
                    break;
                case MIB_TCP_STATE_SYN_SENT: sRet = "SYN_SENT";
                    break;
                case MIB_TCP_STATE_SYN_RCVD: sRet = "SYN_RCVD";
                    break;
                case MIB_TCP_STATE_ESTAB: sRet = "Connesso";
                    break;
                case MIB_TCP_STATE_FIN_WAIT1: sRet = "FIN_WAIT1";
                    break;
                case MIB_TCP_STATE_FIN_WAIT2: sRet = "FIN_WAIT2";
                    break;
                case MIB_TCP_STATE_CLOSE_WAIT: sRet = "CLOSE_WAIT";
                    break;
                case MIB_TCP_STATE_CLOSING: sRet = "CLOSING";
                    break;
                case MIB_TCP_STATE_LAST_ACK: sRet = "LAST_ACK";
                    break;
                case MIB_TCP_STATE_TIME_WAIT: sRet = "TIME_WAIT";
                    break;
                case MIB_TCP_STATE_DELETE_TCB: sRet = "DELETE_TCB";
                    break;
            }
            return sRet;
        }  

        [MethodImpl(MethodImplOptions.NoInlining)] public static IPEndPoint BufferToIPEndPoint(byte[] buffer, ref int nOffset, bool IsRemote)
        {
            // Assembled little-endian so that IPEndPoint reads the first octet from the lowest
            // byte: C0 A8 00 01 becomes 0x0100A8C0, which is 192.168.0.1.
            var ip = (UInt32)(buffer[nOffset + 3] << 24 | buffer[nOffset + 2] << 16 | buffer[nOffset + 1] << 8 | buffer[nOffset]) & 0xffffffffL;            
            nOffset += 4;

            int port = 0;

            // An all-zero remote address, as on a listening socket, always gets port 0 regardless
            // of the bytes stored there.
            if (IsRemote && ip == 0)
            {
                port = 0;
            }
            else
            {
                // Port bytes are in network order in the first two bytes, so 01 BB 00 00 gives
                // (0x01 << 8) + 0xBB = 443; the upper two bytes are normally zero.
                port = (buffer[nOffset] << 8) + buffer[nOffset + 1] + (buffer[nOffset + 2] << 24) + (buffer[nOffset + 3] << 16);
            }           

            // The port field takes 4 bytes even though only 2 carry the port, so the offset still
            // moves by 4.
            nOffset += 4;

            var ipAddress = new IPEndPoint(ip, port);
            return ipAddress;
        }        

        [MethodImpl(MethodImplOptions.NoInlining)] public static int BufferToInt(byte[] buffer, ref int nOffset)
        {
            // Little-endian 4-byte read; advances the offset past the field.
            int out_ = buffer[nOffset] + (buffer[nOffset + 1] << 8) + (buffer[nOffset + 2] << 16) + (buffer[nOffset + 3] << 24);
            nOffset += 4;
            return out_;
        }
    }
}
