/*
 * Plays the unit's side of one TCP connection for tests. The listener takes a free loopback port,
 * which Port reports, and Accept takes the one client; Accept must come before the other calls.
 * Read, ReadFrame and Silent use a five-second receive timeout, so a missing reply fails a test
 * instead of hanging it. Frame builds a frame as the unit sends it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Cyladex.Tests
{
    /// <summary>
    /// The central unit's side of a connection: a TcpListener on 127.0.0.1 that a test drives.
    /// </summary>
    public class Peer : IDisposable
    {
        private TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
        private TcpClient mClient;

        public Peer()
        {
            mListener.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)mListener.LocalEndpoint).Port; }
        }

        public void Accept()
        {
            mClient = mListener.AcceptTcpClient();
            mClient.ReceiveTimeout = 5000;
        }

        public void CloseClient()
        {
            mClient.Close();
        }

        public void Send(params byte[] data)
        {
            mClient.GetStream().Write(data, 0, data.Length);
        }

        public byte[] Read(int count)
        {
            byte[] data = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = mClient.GetStream().Read(data, done, count - done);
                // Read gives 0 once the client has closed; throwing here keeps the loop from
                // spinning forever.
                if (n == 0)
                    throw new InvalidOperationException("closed");
                done += n;
            }
            return data;
        }

        /// <summary>A whole frame as it came: STX, len, then len - 1 bytes.</summary>
        public byte[] ReadFrame()
        {
            byte[] head = Read(2);
            List<byte> frame = new List<byte>(head);
            // len counts itself, the data and the checksum but not STX, so len - 1 bytes follow
            // it. Frame(0, 13, 1, 2, 4, 8) has len 7 and is read as 2 bytes and then 6.
            frame.AddRange(Read(head[1] - 1));
            return frame.ToArray();
        }

        /// <summary>True when nothing arrives within the time.</summary>
        public bool Silent(int ms)
        {
            mClient.ReceiveTimeout = ms;
            try
            {
                // A closed connection (Read gives 0) and a timed-out read (IOException) both count
                // as silence.
                return mClient.GetStream().Read(new byte[1], 0, 1) == 0;
            }
            catch (System.IO.IOException)
            {
                return true;
            }
            finally
            {
                mClient.ReceiveTimeout = 5000;
            }
        }

        /// <summary>2, len, data, checksum, every byte from index 2 on xor'd with mask.</summary>
        public static byte[] Frame(byte mask, params byte[] data)
        {
            byte[] frame = new byte[data.Length + 3];
            frame[0] = 2;
            frame[1] = (byte)(data.Length + 2);
            // The sum starts with STX and len and runs over the unmasked data; it is then masked
            // like the data. For Frame(0, 14, 2) it is 2 + 4 + 14 + 2 = 22.
            byte sum = (byte)(2 + frame[1]);
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
                frame[2 + i] = (byte)(data[i] ^ mask);
            }
            frame[frame.Length - 1] = (byte)(sum ^ mask);
            return frame;
        }

        public void Dispose()
        {
            if (mClient != null)
                mClient.Close();
            mListener.Stop();
        }
    }
}
