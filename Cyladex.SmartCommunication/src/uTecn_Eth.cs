/*
 * Keeps one TCP connection at a time and moves bytes both ways. Connect opens the connection and
 * starts a background loop that queues every read as its own chunk, nextBytes takes chunks off
 * that queue, and SendBytes writes on the caller's thread and returns 0 or 1. Close and the loop
 * both take mClient out with atomic swaps, so only one of them disposes a given client.
 * SocketClosed fires only when Close did not end the connection.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace Cyladex.SmartCommunication
{
    /// <summary>
    /// Tds_Port's TCP transport to the central unit. A background reader keeps every chunk it
    /// receives until Tds_Port takes it with nextBytes().
    /// </summary>
    public class uTecn_Eth
    {
        public event DataReceivedHandler DataReceived;
        public event socketClosedHandler SocketClosed;
        public event connectDoneHandler ConnectDone;

        private string mServer;
        private int mPort;
        private TcpClient mClient;
        /// <summary>
        /// Chunks in arrival order. This queue is also the lock for mBytesAvailable, which equals
        /// the total length of the queued chunks.
        /// </summary>
        private Queue<byte[]> mChunks = new Queue<byte[]>();
        private int mBytesAvailable;
        private int mBytesToSend;

        public uTecn_Eth(string server, int port, Tds_Port owner)
        {
            mServer = server;
            mPort = port;
        }

        public bool Connect()
        {
            TcpClient client = new TcpClient();
            try
            {
                // Blocks until connected or failed. A failure leaves mClient unchanged and starts
                // no reader.
                client.Connect(mServer, mPort);
            }
            catch (Exception)
            {
                client.Dispose();
                return false;
            }
            mClient = client;

            // The loop gets this client rather than the field. After Close and a new Connect, the
            // old loop finds that the field holds another client and stays quiet.
            Thread reader = new Thread(() => ReadLoop(client));
            reader.IsBackground = true;
            reader.Start();

            if (ConnectDone != null)
                ConnectDone();
            return true;
        }

        public bool isConnected()
        {
            return mClient != null;
        }

        /// <summary>
        /// The unit answers the licence anew on a new connection, so activated stays false.
        /// </summary>
        public bool Reconnect(ref bool activated)
        {
            Close();
            activated = false;
            return Connect();
        }

        public void Close()
        {
            TcpClient client = Interlocked.Exchange(ref mClient, null);
            if (client != null)
                client.Dispose();
        }

        public int SendBytes(byte[] data)
        {
            TcpClient client = mClient;
            if (client == null)
                return 1;

            Interlocked.Add(ref mBytesToSend, data.Length);
            try
            {
                client.GetStream().Write(data, 0, data.Length);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
            finally
            {
                // Runs on failure too, so nrBytesToSend returns to its earlier value.
                Interlocked.Add(ref mBytesToSend, -data.Length);
            }
        }

        public int nrBytesToSend()
        {
            return mBytesToSend;
        }

        public int nrBytesAvailable()
        {
            lock (mChunks)
            {
                return mBytesAvailable;
            }
        }

        public byte[] nextBytes()
        {
            lock (mChunks)
            {
                // Gives null instead of waiting when the queue is empty. Example: reads of 3 and
                // then 5 bytes make nrBytesAvailable 8; this call returns the 3-byte chunk and
                // leaves 5.
                if (mChunks.Count == 0)
                    return null;
                byte[] chunk = mChunks.Dequeue();
                mBytesAvailable -= chunk.Length;
                return chunk;
            }
        }

        private void ReadLoop(TcpClient client)
        {
            byte[] buffer = new byte[1024];
            try
            {
                NetworkStream stream = client.GetStream();
                int n;
                // Ends when the peer closes, because Read gives 0, or when disposal by Close makes
                // Read throw.
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The next read reuses the buffer, so each chunk is its own copy of exactly n
                    // bytes.
                    byte[] chunk = new byte[n];
                    Array.Copy(buffer, chunk, n);
                    lock (mChunks)
                    {
                        mChunks.Enqueue(chunk);
                        mBytesAvailable += n;
                    }
                    if (DataReceived != null)
                        DataReceived();
                }
            }
            catch (Exception)
            {
            }

            // Close() has already let go of this connection; otherwise the peer or a failed read
            // ended it.
            if (Interlocked.CompareExchange(ref mClient, null, client) != client)
                return;
            client.Dispose();
            if (SocketClosed != null)
                SocketClosed();
        }
    }
}
