// Stand-in for the central unit (the house controller, a device), on 127.0.0.1 at the port it is
// given. It speaks the frames of Tds_Port, keeps the states that FunctionSet gives, and always
// refuses the licence.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Cyladex.Stubs
{
    public static class Central
    {
        // setting and data per "cen fnc number", shared by every client
        private static Dictionary<string, byte[]> mStates = new Dictionary<string, byte[]>();

        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("central unit on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)).Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] challenge = RandomNumberGenerator.GetBytes(4);
            byte mask = (byte)(challenge[0] ^ challenge[1] ^ challenge[2] ^ challenge[3]);
            bool masked = false;
            Console.WriteLine("client connected");
            try
            {
                SendFrame(stream, 0, 13, challenge[0], challenge[1], challenge[2], challenge[3]);
                int k;
                while ((k = stream.ReadByte()) >= 0)
                {
                    if (k != 2)
                    {
                        stream.WriteByte((byte)k);
                        continue;
                    }
                    int len = stream.ReadByte();
                    byte[] rest = new byte[len - 1];
                    for (int i = 0; i < rest.Length; i++)
                        rest[i] = (byte)(stream.ReadByte() ^ mask);
                    byte sum = (byte)(2 + len);
                    for (int i = 0; i < rest.Length - 1; i++)
                        sum += rest[i];
                    if (sum != rest[rest.Length - 1])
                    {
                        stream.WriteByte(13);
                        continue;
                    }
                    stream.WriteByte(10);
                    byte[] data = new byte[rest.Length - 1];
                    Array.Copy(rest, data, data.Length);
                    Console.WriteLine("command " + BitConverter.ToString(data));
                    if (data[0] == 3 || data[0] == 6 || data[0] == 7 || data[0] == 9 || data[0] == 11)
                        masked = true;
                    Answer(stream, data, masked ? mask : (byte)0);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("client error: " + e.Message);
            }
            client.Close();
            Console.WriteLine("client gone");
        }

        private static void Answer(NetworkStream stream, byte[] data, byte mask)
        {
            switch (data[0])
            {
                case 13:
                    SendFrame(stream, mask, 14, 0);
                    break;
                case 5:
                    // FunctionAITRec hands on len - 5 bytes from index 3: the three asked and a state
                    SendFrame(stream, mask, 5, data[1], data[2], data[3], 0, 0, 0);
                    break;
                case 7:
                    int number = (data[3] << 8) | data[4];
                    byte[] state = new byte[data.Length - 5];
                    Array.Copy(data, 5, state, 0, state.Length);
                    lock (mStates)
                        mStates[data[1] + " " + data[2] + " " + number] = state;
                    Report(stream, mask, data[1], data[2], number);
                    break;
                case 6:
                case 9:
                    for (int i = 3; i + 1 < data.Length; i += 2)
                        Report(stream, mask, data[1], data[2], (data[i] << 8) | data[i + 1]);
                    break;
                case 3:
                    byte[] text = Encoding.ASCII.GetBytes("function " + data[1] + " state " + data[2]);
                    byte[] log = new byte[text.Length + 1];
                    log[0] = 12;
                    text.CopyTo(log, 1);
                    SendFrame(stream, mask, log);
                    break;
            }
        }

        /// <summary>External report: 16 cen fnc ldHi ldLo err, then the kept setting and data.</summary>
        private static void Report(NetworkStream stream, byte mask, byte cen, byte fnc, int number)
        {
            byte[] state;
            lock (mStates)
            {
                if (!mStates.TryGetValue(cen + " " + fnc + " " + number, out state))
                    state = new byte[] { 0 };
            }
            List<byte> report = new List<byte> { 16, cen, fnc, (byte)(number >> 8), (byte)number, 0 };
            report.AddRange(state);
            SendFrame(stream, mask, report.ToArray());
        }

        /// <summary>2, len, data, checksum; every byte from index 2 on xor'd with mask.</summary>
        private static void SendFrame(NetworkStream stream, byte mask, params byte[] data)
        {
            byte[] frame = new byte[data.Length + 3];
            frame[0] = 2;
            frame[1] = (byte)(data.Length + 2);
            byte sum = (byte)(2 + frame[1]);
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
                frame[2 + i] = (byte)(data[i] ^ mask);
            }
            frame[frame.Length - 1] = (byte)(sum ^ mask);
            stream.Write(frame, 0, frame.Length);
        }
    }
}
