/*
 * Exchanges framed commands with a device over an Ethernet link object and decodes the frames the
 * device sends back. Each outgoing command is wrapped as a start byte, a length byte, an
 * XOR-masked payload and a masked additive checksum. The caller then blocks until an ack byte
 * arrives, with up to three attempts. Incoming bytes flow from the link's data callback through
 * receiveData into ReceiveByte, which assembles frames, checks them and dispatches on the command
 * byte to decoders that raise events or push objects onto a monitor-guarded queue read by pop. A
 * challenge frame replaces the XOR mask and starts a thread that answers with an RSA signature. A
 * license frame sets the activated flag that most commands require.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using System.Security.Cryptography;



namespace Cyladex.SmartCommunication
{


    /// <summary>
    /// Owns one link object at a time, created by Connect and dropped by Close; the frame buffer,
    /// XOR mask and activation flag are shared between the caller's thread and whichever thread
    /// delivers received data.
    /// </summary>
    public class Tds_Port
    {
        #region Events
        /// <summary>
        /// Report events are raised from ReceiveByte while receiveData holds the lock on
        /// mMessageRec, so a handler that blocks also stalls all further frame processing.
        /// </summary>
        public event ExtReportEventHandler ExtReport;
        public event IntReportEventHandler IntReport;
        public event LogReportEventHandler LogReport;
        public event LicReportEventHandler LicReport;
        public event AlarmReportEventHandler AlarmReport;
        public event CCTSigEventHandler SigReport;
        public event socketClosedHandler socketClosed;
        /// <summary>
        /// SDReport is passed the frame's length byte rather than a payload byte.
        /// </summary>
        public event LicReportEventHandler SDReport;
        public event connectDoneHandler connectDone;
        #endregion

        #region Declares

        /// <summary>
        /// Command codes are sent as the first payload byte and matched against the third byte
        /// (index 2) of each received frame.
        /// </summary>
        public const byte CCTRLM = 0;
        public const byte CCTLFN = 3;
        public const byte CCTWRF = 4;
        public const byte CCTORP = 8;
        public const byte CCTAIT = 5;
        public const byte CCTGEL = 6;
        public const byte CCTSEL = 7;
        public const byte CCTFGG = 9;
        public const byte CCTEOR = 16;
        public const byte CCTKAL = 11;
        public const byte CCTLOG = 12;
        public const byte CCTSIG = 13;
        public const byte CCTLIC = 14;
        public const byte CCTDO = 15;
        public const byte CCTSD = 17;


        /// <summary>
        /// Status values compared with byte 3 of a license frame; FunctionLICRec turns activation
        /// on only for LIC_FULL and LIC_TEST.
        /// </summary>
        public static byte LIC_NO = 0;
        public static byte LIC_TEST = 1;
        public static byte LIC_FULL = 2;
        public static byte LIC_SNERR = 3;

        uTecn_Eth myEth;

        /// <summary>
        /// Appended as decimal text to the end of every challenge answer built by dowork.
        /// </summary>
        public int mKey;
        public string mServerName;
        public int mServerPort;
        public int mBaudRate = 19200;



        /// <summary>
        /// True from a start byte until the frame completes; while it is false, bytes are treated
        /// as acks, frame starts or loose answer bytes.
        /// </summary>
        bool rxStarted = false;
        /// <summary>
        /// Cleared by TransmitData before sending and set by ReceiveByte when an ack byte arrives
        /// outside a frame; WaitForAck polls it.
        /// </summary>
        bool MessageReceived;

        public bool AckReceived;

        /// <summary>
        /// Holds the frame being assembled, including its start byte, length byte and checksum;
        /// receiveData also uses it as the lock object.
        /// </summary>
        private List<byte> mMessageRec = new List<byte>();

        /// <summary>
        /// Collects bytes received outside any frame that are neither 2, 10 nor 13; ReadByte
        /// consumes them in arrival order and ClearBuffer discards them.
        /// </summary>
        private List<byte> AnswerRec = new List<byte>();


        public bool mActivated;
        /// <summary>
        /// Mask applied to outgoing payload and checksum bytes, and to incoming bytes after the
        /// length byte once activated; it starts at 0, so nothing is masked until the first
        /// challenge arrives.
        /// </summary>
        private byte Xorbyte = 0;
        /// <summary>
        /// Nonce keeps the previous challenge value when a new one arrives in Sig; both go into the
        /// text dowork signs, and Nonce is 0 for the first challenge.
        /// </summary>
        private int Nonce;
        private int Sig;
        private String Serial_Nr;


        private Queue q = new Queue();
        private readonly object @lock = new object();
        private bool stop_ = false;

        #endregion

        #region Public methods

        /// <summary>
        /// Only stores settings and opens no connection; opt becomes the serial text that dowork
        /// places in every challenge answer.
        /// </summary>
        public Tds_Port(string SrvName, int SrvPort, string opt, int key)
        {

            mServerName = SrvName;
            mServerPort = SrvPort;
            Serial_Nr = opt;
            mKey = key;
        }

        #region Connection methods
        /// <summary>
        /// The first call creates the link, wires its three callbacks and returns the link's own
        /// Connect result. If the constructor or that call throws, the result is false, and myEth
        /// stays set if the constructor had already succeeded. Later calls return true while
        /// connected and otherwise reconnect.
        /// </summary>
        public bool Connect()
        {
            bool activated, result;

            if (myEth == null)
            {
                try
                {
                    myEth = new uTecn_Eth(mServerName, mServerPort, this);
                    myEth.DataReceived += new DataReceivedHandler(receiveData);
                    myEth.SocketClosed += new socketClosedHandler(socketClosedCB);
                    myEth.ConnectDone += new connectDoneHandler(connectDoneCB);
                    return myEth.Connect();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                if (myEth.isConnected())
                    return true;

                // Starts as false, so mActivated becomes whatever Reconnect leaves in the ref flag
                // and nothing else.
                activated = false;
                result = myEth.Reconnect(ref activated);
                mActivated = activated;
                return result;
            }
        }

        public bool IsConnected()
        {
            if (myEth != null && myEth.isConnected())
                return true;
            else
                return false;
        }

        /// <summary>
        /// A one-byte payload sent through TransmitData, so it also waits for an ack and can close
        /// the link when none comes back.
        /// </summary>
        public void SendKeepAlive()
        {
            if (mActivated)
            {
                var tosend = new byte[1];
                tosend[0] = CCTKAL;
                TransmitData(tosend);
            }
        }

        /// <summary>
        /// Activation is cleared first, so commands are refused even when the link's Close throws;
        /// any exception, including the one raised when myEth is already null, is swallowed, and
        /// myEth then keeps its value.
        /// </summary>
        public void Close()
        {
            try
            {

                mActivated = false;

                myEth.Close();
                myEth = null;

            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Commands

        /// <summary>
        /// Interface get
        /// </summary>
        /// <param name="cen"></param>
        /// <param name="bus"></param>
        /// <param name="adres"></param>
        public int InterfaceGet(byte cen, byte bus, byte adres)
        {
            // Unlike the other command builders, this one has no activation check. The result
            // comes from TransmitData: 0 for an ack, -2 when three attempts get no ack, -1 when an
            // exception was caught.
            List<byte> tosend = new List<byte>(4);
            tosend.Add(CCTAIT);
            tosend.Add(cen);
            tosend.Add(bus);
            tosend.Add(adres);
            return TransmitData(tosend.ToArray());
        }
        /// <summary>
        /// Function Set
        /// </summary>
        /// <param name="cen"></param>
        /// <param name="Fnc"></param>
        /// <param name="Number"></param>
        /// <param name="setting"></param>
        /// <returns></returns>
        public int FunctionSet(byte cen, int Fnc, int Number, byte setting)
        {
            return FunctionSet(cen, Fnc, Number, setting, null);
        }
        /// <summary>
        /// Refused with 0 when not activated. Number goes out as two big-endian bytes of its low 16
        /// bits: 0x1234 gives 0x12, 0x34, and 70000 (0x11170) gives 0x11, 0x70. The 6 header bytes
        /// plus data must stay within 253 bytes, because TransmitData stores payload length plus 2
        /// in one byte.
        /// </summary>
        public int FunctionSet(byte cen, int Fnc, int Number, byte setting, byte[] data)
        {
            if (!mActivated)
                return 0;

            List<byte> tosend;

            int length = 0;
            if (data != null)
                length = data.Length;

            tosend = new List<byte>(6 + length);
            tosend.Add(CCTSEL);
            tosend.Add(cen);
            tosend.Add((byte)Fnc);
            tosend.Add((byte)((Number & 0xFF00) >> 8));
            tosend.Add((byte)(Number & 0xFF));
            tosend.Add(setting);

            if (data != null)
                for (int i = 0; i < data.Length; i++)
                    tosend.Add(data[i]);
            return TransmitData(tosend.ToArray());
        }
        /// <summary>
        /// Function get
        /// </summary>
        /// <param name="cen"></param>
        /// <param name="Fnc"></param>
        /// <param name="ld"></param>
        public int FunctionGet(byte cen, byte Fnc, int ld)
        {
            if (!mActivated)
                return 0;

            // Five-byte payload; ld is split big-endian like Number in FunctionSet, and higher
            // bits are dropped.
            List<byte> tosend = new List<byte>(5);
            tosend.Add(CCTGEL);
            tosend.Add(cen);
            tosend.Add(Fnc);
            tosend.Add((byte)((ld & 0xFF00) >> 8));
            tosend.Add((byte)(ld & 0xFF));
            return TransmitData(tosend.ToArray());
        }
        /// <summary>
        /// Function Get Group
        /// </summary>
        /// <param name="cen"></param>
        /// <param name="fnc"></param>
        /// <param name="loads"></param>
        /// <returns></returns>
        public int FunctionGroupGet(byte cen, int fnc, List<int> loads)
        {
            // Sends the loads in chunks of at most 100, each as 3 header bytes plus 2 big-endian
            // bytes per load. For example, 250 loads give chunks of 100, 100 and 50, with payloads
            // of 203, 203 and 103 bytes. An empty list sends nothing and returns 0.
            if (!mActivated)
                return 0;
            int retValue = 0;
            int startIndex = 0;
            while (startIndex < loads.Count)
            {
                List<byte> tosend;
                if ((loads.Count - startIndex) > 100)
                    tosend = new List<byte>(203);
                else
                    tosend = new List<byte>(3 + (loads.Count - startIndex) * 2);

                tosend.Add(CCTFGG);
                tosend.Add(cen);
                tosend.Add((byte)fnc);

                int k = 0;
                for (; k < (loads.Count - startIndex) && k < 100; k++)
                {
                    int ld = loads[k + startIndex];
                    tosend.Add((byte)((ld & 0xFF00) >> 8));
                    tosend.Add((byte)(ld & 0xFF));
                }
                startIndex += k;
                // Results are OR-ed, so the total is 0 only when every chunk returned 0, and -1 as
                // soon as any chunk returned -1. A chunk that gets no ack closes the link, and the
                // next chunk then fails inside TransmitData with -1.
                retValue |= TransmitData(tosend.ToArray());
            }
            return retValue;
        }
        /// <summary>
        /// Function log
        /// </summary>
        /// <param name="Fnc"></param>
        /// <param name="State"></param>
        public int FunctionLog(int Fnc, int State)
        {
            if (!mActivated)
                return 0;

            // Fnc and State are truncated to their low bytes.
            List<byte> tosend = new List<byte>(3);
            tosend.Add(CCTLFN);
            tosend.Add((byte)Fnc);
            tosend.Add((byte)State);
            return TransmitData(tosend.ToArray());
        }
        /// <summary>
        /// Send methods
        /// </summary>
        /// <param name="tosend"></param>
        /// <returns></returns>
        public int Send(byte tosend)
        {
            // Sends one raw, unframed, unmasked byte without connecting first; returns 1 when the
            // link's SendBytes returns 0, and 0 otherwise or when there is no link.
            if (myEth == null)
                return 0;

            byte[] buff = new byte[1];
            buff[0] = tosend;
            if (myEth.SendBytes(buff) == 0)
                return 1;
            return 0;
        }
        /// <summary>
        /// Connects first, so a first call can create the link. Each char goes through
        /// Convert.ToByte, which throws for chars above 255. The result is the full length when
        /// SendBytes returns 0 and 0 otherwise, and ApplicationException is thrown when Connect
        /// fails.
        /// </summary>
        public int Send(string WriteString)
        {
            char[] temp;
            byte[] Write = new byte[WriteString.Length];
            if (Connect())
            {
                int _ndone = 0;
                temp = WriteString.ToCharArray();
                for (int i = 0; i < WriteString.Length; i++)
                    Write[i] = Convert.ToByte(temp[i]);

                if (myEth.SendBytes(Write) == 0)
                    _ndone = WriteString.Length;
                return _ndone;
            }
            else
                throw (new ApplicationException("uTecnETH_Connection_failed"));
        }
        /// <summary>
        /// Copies only the first Count bytes, so Count must not exceed WriteBytes.Length; the
        /// result and failure behaviour match the string overload.
        /// </summary>
        public int Send(byte[] WriteBytes, int Count)
        {
            if (Connect())
            {
                int _nDone = 0;
                byte[] nBytes = new byte[Count];
                for (int i = 0; i < Count; i++)
                    nBytes[i] = WriteBytes[i];

                if (myEth.SendBytes(nBytes) == 0)
                    _nDone = Count;
                return _nDone;
            }
            else
                throw (new ApplicationException("uTecnETH_Connection_failed"));
        }
        /// <summary>
        /// Returns how many bytes were buffered before this call, counting the one handed out, or 0
        /// when the buffer is empty. For example, with 3 bytes waiting it returns 3 and leaves 2.
        /// </summary>
        public int ReadByte(out Byte RxByte)
        {
            RxByte = 0;
            if (Connect())
            {
                if (AnswerRec.Count > 0)
                {
                    RxByte = AnswerRec[0];
                    AnswerRec.RemoveAt(0);
                    return AnswerRec.Count + 1;
                }
                else
                    return 0;
            }
            else
                throw (new ApplicationException("uTecnETH_Connection_failed"));
        }
        public void ClearBuffer()
        {
            AnswerRec.Clear();
        }
        #endregion
        #endregion
        #region Receiving and Transmitting private methods

        /// <summary>
        /// Transmit data
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private int TransmitData(byte[] Data)
        {
            // Frame layout: 2, len, masked payload, masked checksum, where len is payload length
            // plus 2 and the frame is len + 1 bytes long. The checksum is the byte-wrapped sum of
            // 2, len and the unmasked payload. For the keep-alive payload {11} with mask 0, len is
            // 3, the checksum is 2+3+11 = 16, and the frame is {2, 3, 11, 16}.
            byte len;
            byte[] buff;
            byte checksum;
            int retries, i;
            long ticks;
            bool timedOut;

            try
            {
                len = (byte)(Data.Length + 2);
                // Cleared once before all attempts; an ack arriving during any attempt ends the
                // loop with 0.
                MessageReceived = false;

                buff = new byte[len + 1];
                buff[0] = 2;
                buff[1] = len;
                checksum = (byte)(2 + len);
                for (i = 0; i < len - 2; i++)
                {
                    buff[2 + i] = (byte)(Data[i] ^ Xorbyte);
                    checksum += Data[i];
                }
                //Checksum byte needs to xor'd aswell
                buff[len] = (byte)(checksum ^ Xorbyte);

                // Each attempt resends the whole frame, waits for the link's outgoing buffer to
                // drain, then waits for an ack.
                for (retries = 0; retries < 3; retries++)
                {
                    myEth.SendBytes(buff);

                    // Wait at most 5 seconds until the data has been sent
                    ticks = DateTime.Now.Ticks;
                    timedOut = false;
                    while (!timedOut && myEth.nrBytesToSend() > 0)
                    {
                        try { Thread.Sleep(50); } catch (Exception) { }
                        // DateTime ticks are 100 ns, so 5,000,000 ticks is half a second; together
                        // with the 2 s ack wait, one attempt lasts about 2.5 s at most, and three
                        // attempts about 7.5 s.
                        timedOut = (DateTime.Now.Ticks - ticks) > 5000000;
                    }

                    WaitForAck(2000);
                    if (MessageReceived)
                        return (0);
                }
                // If we received no ack, the command did not work
                if (!MessageReceived)
                {
                    // With no ack after three attempts, the link is closed and activation cleared,
                    // so later commands return 0 until Connect and the device restore activation.
                    Close();
                    return (-2);
                }
                //Return 0 if everything was ok
                return (0);
            }
            catch (Exception)
            {
                //Return -1 if we thre an exception
                return (-1);
            }
        }

        /// <summary>
        /// wait until an ack is received or the given time has passed
        /// </summary>
        /// <param name="tijd">time in milliseconds</param>
        private void WaitForAck(int tijd)
        {
            // Polls the ack flag every 50 ms and returns as soon as it is set; tijd × 10000
            // converts milliseconds to ticks, so 2000 waits up to 2 s. The caller must check
            // MessageReceived itself.
            long ticks = DateTime.Now.Ticks;
            bool timedOut = false;
            while (!timedOut && !MessageReceived)
            {
                try { Thread.Sleep(50); } catch (Exception) { }
                timedOut = (DateTime.Now.Ticks - ticks) > 10000L * tijd;
            }
        }

        /// <summary>
        /// Receive one byte
        /// </summary>
        /// <param name="k"></param>
        private void ReceiveByte(byte k)
        {
            // Xor the data ourselves, because the port doesn't' do it
            if (rxStarted)
            {
                // The start and length bytes are stored as received; later bytes are unmasked only
                // while activated, matching the sender, which masks everything after the length
                // byte.
                if (mMessageRec.Count >= 2)
                {
                    if (!mActivated)
                    {
                        mMessageRec.Add(k);
                    }
                    else
                    {
                        mMessageRec.Add((byte)(k ^ Xorbyte));
                    }
                }
                else
                {
                    mMessageRec.Add(k);
                }

                if (mMessageRec.Count > 2)
                {
                    // A frame is complete when the count exceeds the length byte, i.e. at len + 1
                    // bytes: a length of 3 completes at the fourth byte, the checksum.
                    if (mMessageRec.Count > mMessageRec[1])
                    {
                        // A frame with a bad checksum is dropped without any report, but the state
                        // is still reset below.
                        if (VerifyChecksum())
                        {
                            switch (mMessageRec[2])
                            {
                                // incoming challenge
                                case CCTSIG:
                                    // A challenge needs four value bytes at indexes 3 to 6; a
                                    // shorter one is ignored.
                                    if (mMessageRec.Count < 7)
                                        break;
                                    // The old challenge value moves to Nonce before Sig is
                                    // overwritten, so each answer covers both the previous and the
                                    // new value.
                                    Nonce = Sig;

                                    // Sig is the four bytes read big-endian, and the new mask is
                                    // their XOR. For example, bytes 01 02 03 04 give Sig
                                    // 0x01020304 (16909060) and Xorbyte 1^2^3^4 = 4. The mask
                                    // applies to every later frame in both directions, including
                                    // this answer.
                                    Sig = (mMessageRec[3] << 24) | mMessageRec[4] << 16 | mMessageRec[5] << 8 | mMessageRec[6];
                                    Xorbyte = (byte)(mMessageRec[3] ^ mMessageRec[4] ^ mMessageRec[5] ^ mMessageRec[6]);

                                    // answer the challenge on a separate thread
                                    Thread t = new Thread(new ThreadStart(dowork));
                                    // The answer is sent from another thread because TransmitData
                                    // blocks until an ack is processed, and acks are only
                                    // processed by receiveData, which is busy here and holds the
                                    // mMessageRec lock.
                                    t.Start();

                                    if (SigReport != null)
                                        SigReport();

                                    break;
                                case CCTLIC:
                                    try
                                    {
                                        // Exceptions from decoding the license frame or from
                                        // LicReport handlers are swallowed, so one bad frame does
                                        // not break the receive loop.
                                        FunctionLICRec(mMessageRec);
                                    }
                                    catch (Exception) { }
                                    break;
                                case CCTEOR:
                                    FunctionEORRec(mMessageRec);
                                    break;
                                case CCTSD:
                                    if (SDReport != null)
                                        SDReport(mMessageRec[1]);
                                    break;
                                case CCTAIT:
                                    FunctionAITRec(mMessageRec);//interface report
                                    break;
                                case CCTLOG:
                                    FunctionLOGRec(mMessageRec);//log report
                                    break;
                                case CCTWRF:
                                    // Frames carrying CCTWRF are decoded as alarm reports.
                                    FunctionORPRec(mMessageRec);//alarm report
                                    break;
                                case CCTDO:// device open report
                                    // Frames carrying CCTDO go to FunctionSELRec and end up on the
                                    // queue.
                                    FunctionSELRec(mMessageRec);
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The buffer is reset after every complete frame, whether or not it passed
                        // the checksum, so the next start byte opens a new frame.
                        rxStarted = false;
                        mMessageRec.Clear();
                        return;
                    }
                }
            }
            else if (k == 2)
            {
                rxStarted = true;
                mMessageRec.Add(k);
                return;
            }
            else if (k == 10 || k == 13)
            {
                // Acknak
                MessageReceived = true;
                AckReceived = true;
            }
            else
            {
                AnswerRec.Add(k);
            }

        }

        /// <summary>
        /// Sums every byte except the last, wrapping at 256, and compares the result with the last
        /// byte. Incoming bytes were already unmasked on arrival, so this matches the sender's sum:
        /// for {2, 3, 11, 16}, 2+3+11 = 16 passes.
        /// </summary>
        private bool VerifyChecksum()
        {
            byte checksum = 0;
            for (int i = 0; i < mMessageRec.Count - 1; i++)
            {
                checksum += mMessageRec[i];
            }
            if (checksum == mMessageRec[mMessageRec.Count - 1])// if checksum ok
                return true;
            else
                return false;
        }

        #endregion
        #region Sockets
        /// <summary>
        /// Drains every chunk the link has available. The lock on mMessageRec keeps two callbacks
        /// from interleaving bytes into the same frame, and all report events are raised while it
        /// is held.
        /// </summary>
        private void receiveData()
        {

            lock (mMessageRec)
            {
                byte[] data;
                while (myEth.nrBytesAvailable() > 0)
                {
                    data = myEth.nextBytes();
                    if (data != null)
                    {
                        for (int i = 0; i < data.Length; i++)
                        {
                            ReceiveByte(data[i]);
                        }
                    }
                    else
                        Console.WriteLine("Received empty bytestream!");
                }
            }
        }

        ///<summary>
        ///close event
        ///</summary> 
        private void socketClosedCB()
        {
            if (socketClosed != null)
                socketClosed();
        }
        /// <summary>
        /// Forwards the link's connect-done notification to the public event, if anyone subscribed.
        /// </summary>
        private void connectDoneCB()
        {
            if (connectDone != null)
                connectDone();
        }
        #endregion
        #region Queue

        ///<summary>
        ///Send a request to stop
        ///</summary> 
        public void stop()
        {
            // One waiting pop is woken and returns null, and the flag is cleared. If no pop is
            // waiting, the next pop returns null at once, even when items are queued.
            stop_ = true;

            bool _lockTaken = false;
            try
            {
                // The lockTaken form guarantees that Exit runs only when Enter actually acquired
                // the lock.
                Monitor.Enter(@lock, ref _lockTaken);
                Monitor.Pulse(@lock);
            }
            finally
            {
                if (_lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        ///<summary>
        ///Push data to fill the queue 
        ///</summary> 
        ///<param name="o"> the object to push</param>
        private void push(object o)
        {
            bool _lockTaken = false;
            try
            {
                Monitor.Enter(@lock, ref _lockTaken);
                q.Enqueue(o);
                // Pulse wakes one thread waiting in pop, which re-checks the queue before
                // dequeuing.
                Monitor.Pulse(@lock);
            }
            finally
            {
                if (_lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        ///<summary>
        ///Pop the item at the head of queue
        ///</summary> 
        ///<returns> queue first element</returns>
        public object pop()
        {
            bool _lockTaken = false;
            try
            {
                Monitor.Enter(@lock, ref _lockTaken);
                // The condition is re-checked after every wake-up, so spurious wakes or swallowed
                // interrupts return to waiting rather than dequeuing from an empty queue.
                while (q.Count == 0 && !stop_)
                {
                    try
                    {
                        Monitor.Wait(@lock);
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                }
                if (stop_)
                {
                    stop_ = false;
                    return null;
                }
                return q.Dequeue();
            }
            finally
            {
                if (_lockTaken)
                    Monitor.Exit(@lock);
            }
        }
        #endregion
        #region Decoding messages
        /// <summary>
        /// decode Licensering frame
        /// </summary>
        /// <param name="RecBuff"></param>
        private void FunctionLICRec(List<byte> RecBuff)
        {
            // The status byte sits at index 3; any value other than full or test, for example
            // LIC_SNERR, clears activation. The queue entry is pushed before the event is raised.
            if (RecBuff[3] == LIC_FULL || RecBuff[3] == LIC_TEST)
                mActivated = true;
            else
                mActivated = false;
            push(new LicenseData(RecBuff[3]));
            if (LicReport != null)
                LicReport(RecBuff[3]);
        }

        /// <summary>
        /// decode External report frame
        /// </summary>
        /// <param name="RecBuff"></param>
        private void FunctionEORRec(List<byte> RecBuff)
        {
            // Layout: code at index 2, two single bytes at 3 and 4, ext big-endian at 5 and 6, fun
            // at 7, then part up to just before the checksum. A 12-byte frame gives a 3-byte part
            // from indexes 8 to 10; 9 bytes give an empty part.
            if (RecBuff.Count < 9)
                return;
            int ext = (RecBuff[5] << 8) | RecBuff[6];
            int fun = RecBuff[7];
            byte[] part = new byte[RecBuff.Count - 9];
            for (int i = 0; i < part.Length; i++)
                part[i] = RecBuff[8 + i];
            push(new ReportMessage(
                RecBuff[2],
                RecBuff[3],
                RecBuff[4],
                ext,
                fun,
                part));
            if (ExtReport != null)
                ExtReport(RecBuff[3], RecBuff[4], ext, fun, part);
        }

        /// <summary>
        /// Interface answer return frame
        /// </summary>
        /// <param name="RecBuff"></param>
        private void FunctionAITRec(List<byte> RecBuff)
        {
            // Copies length-byte minus 5 bytes starting at index 3: a length byte of 10 yields 5
            // bytes from indexes 3 to 7. A length byte below 5 is ignored.
            if (RecBuff[1] < 5 || RecBuff.Count < RecBuff[1] - 2)
                return;
            byte[] _AITresult = new byte[RecBuff[1] - 5];
            for (int i = 0; i < _AITresult.Length; i++)
            {
                _AITresult[i] = RecBuff[i + 3];
            }
            if (IntReport != null)
                IntReport(_AITresult);
        }

        /// <summary>
        /// Log return frame
        /// </summary>
        /// <param name="RecBuff"></param>
        private void FunctionLOGRec(List<byte> RecBuff)
        {
            // Everything between the code byte and the checksum becomes chars, one per byte with
            // no decoding: an 8-byte frame gives 4 chars from indexes 3 to 6.
            if (RecBuff.Count < 4)
                return;
            char[] Logres = new char[RecBuff.Count - 4];
            for (int i = 0; i < Logres.Length; i++)
            {
                Logres[i] = (char)RecBuff[i + 3];
            }
            if (LogReport != null)
                LogReport(Logres);
        }

        /// <summary>
        /// Alarm return frame
        /// </summary>
        /// <param name="RecBuff"></param>
        private void FunctionORPRec(List<byte> RecBuff)
        {
            // The number is big-endian at indexes 5 and 6, and the bytes at 8 and 7 are passed in
            // that order. Index 10 holds the length of the first text, which starts at 11, and the
            // second text's length byte follows it. For example, a first length of 4 puts text 1
            // at 11 to 14 and the second length at 15. Both texts are decoded as UTF-8 and
            // trimmed.
            if (RecBuff.Count < 11)
                return;
            int nr = (RecBuff[5] << 8) | RecBuff[6];
            byte[] textBytes1 = new byte[RecBuff[10]];
            // Requiring 11 plus the first length to be below the count ensures the second text's
            // length byte exists before it is read.
            if (11 + textBytes1.Length >= RecBuff.Count)
                return;
            RecBuff.CopyTo(11, textBytes1, 0, textBytes1.Length);
            string Text1 = Encoding.UTF8.GetString(textBytes1).Trim();

            int textLength1 = 11 + RecBuff[10];

            byte[] textBytes2 = new byte[RecBuff[textLength1]];
            if (textLength1 + 1 + textBytes2.Length > RecBuff.Count)
                return;
            RecBuff.CopyTo(textLength1 + 1, textBytes2, 0, textBytes2.Length);
            string Text2 = Encoding.UTF8.GetString(textBytes2).Trim();
            if (AlarmReport != null)
                AlarmReport(RecBuff[3], nr, RecBuff[8], RecBuff[7], new string[] { Text1, Text2 });
        }
        /// <summary>
        /// Function return frame
        /// </summary>
        /// <param name="RecBuff"></param>
        private void FunctionSELRec(List<byte> RecBuff)
        {
            // Pushes the code, byte 3 and the bytes from index 4 up to just before the checksum;
            // an event argument of 0 fills the unused fields.
            if (RecBuff.Count < 5)
                return;
            byte[] _RecBuf = new byte[RecBuff.Count - 5];
            for (int i = 0; i < _RecBuf.Length; i++)
            {
                _RecBuf[i] = RecBuff[4 + i];
            }
            push(new ReportMessage(
                RecBuff[2],
                0,
                RecBuff[3],
                0,
                0,
                _RecBuf));
        }
        #endregion
        #region Licence answer

        /// <summary>
        /// Builds the signed text from a fixed marker, the serial, Nonce and then Sig, all in
        /// decimal. It signs the ASCII bytes with RSA over a SHA-1 hash. The reply carries the
        /// unsigned part, a second marker, the Base64 signature, a fixed suffix and mKey, but not
        /// Sig itself.
        /// </summary>
        private void dowork()
        {
            string nonces = "TDSCCTLicReqBodyV001" + Serial_Nr + Nonce;
            string toSign = nonces + Sig;
            RSAParameters RSAKeyInfo = new RSAParameters();
            RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider();

            // The key parts are Base64 text decoded here; a malformed part throws before the try,
            // and the worker thread then ends without sending anything.
            RSAKeyInfo.Modulus = Convert.FromBase64String("zmmamRdIEnWxzBCyV3c38nm0ul8915aFa1PGHFxNvonu/LYQ42UyHMAW4YybpMfUkVP2cvE5OSIJ59MvscguwtRrAgltuKRlSOa8toWOyvbjJepoXvV9VO2ru7CpUvj3xMDa31XIylXJOJH7ULmZshl5qVET+9sixBZ4udheDLesDKdwVxVC6LKoBxUmL2GIGzgAxl2aepwBVO4kMUlLo1AZA8FBuqgDqGfyB2bz/VPDv3AqkACdLzuSYnC0vvHZHB0MqW/jXO/NBFot3KIdUyBCNbYDY69GcNBfofd5elisRWUfpTbOkKI69J2x5T/1GkWZd9w/jHxNXJ/FgEOe+Q==");
            RSAKeyInfo.Exponent = Convert.FromBase64String("AQAB");
            RSAKeyInfo.D = Convert.FromBase64String("EuqHJQjVnpfdox8buef4bbcWTpQQxRffSX3Jhv5VuuyUs8t1QBP2lf1kTb/ed6nNdlk/qFVn5ZgDjZqg5Y3SOx5MsPVOMksPOuCQSLV1TAhWxB5uRfNQTxdOeNQSv8lHN3lDW5mo4uQoRFB3ipOKBNKhquKh4afhABqylonZPWRWkpa36C/mDwooosIyxUDwxLFZ+XIMQWSmJUx9Ch8TvFnhrgSR7+t4Hw4IfPbbhyvDAshamlyx95VLPSWFuOuf6rOIxPY46zr+ymgIjDvVSVGMqxsB9HQtCqW1f1QNi/77/SHmu3AeKNLySLWvqZEx+BivjBocsp7XCqgrqwpaQQ==");
            RSAKeyInfo.DP = Convert.FromBase64String("5z+ZT4NdVC1YWzxke7HU/MDrdvW9Vpzj1OxRRAwR7KhQc4Jmx87f+7lwTQoWY5kcDi6wSYU1rmiKwFiDnPagQ6MwkUJsMyColI/pX4+wEDTghik904xXUkfpe/u+4EO6CnwySZCho/2ItICmQYJ08cDoy8/Gd8k6E7Ou4EWHrX8=");
            RSAKeyInfo.DQ = Convert.FromBase64String("0KmZ20wOinjdEiUohEq6nBhcGuWPOYzZfJN6BPXrJaqRDwrFaUEhr7FWLF13Tz2n64f4acw+X61c2Z5eKUmIiHv6VnsUtw2im5qhmHg0hsyiTluhwNYKxsy8Fe0wFTdsmXTgEoPMds7YRhEgB0ZBaek8sOJomjC0H3uF78/WLuU=");
            RSAKeyInfo.Q = Convert.FromBase64String("7MZnrz9PiMQprsTDosLjGy3d0OfoxGpU4AAatWDwWYlpvYQFrWyS1sihYg9pRt07qny9PYyUHGZXY1IGk5P/nQOQMxrVs9No9vE1X6GofRx2dHT2pZ8MKE4GnBB3qFpzOINvO1BVsDL9YJP+0+GqoM5z3rkzMZ2gmNTaL3pl0MU=");
            RSAKeyInfo.P = Convert.FromBase64String("99QUwyZnoWuKaEGp/pIrULxX9PrzMt8d3ImojsHEn5xNrmk+3e8DY9JdRw00ID8vx678JYVlR9bqxqThe371QLd2t5YeiiwHBNE2yJkJMA/InAAFB9GvE2b8reRSRWPEBoPxeUZnBM4KtX07EWzVQw8GFjgNwaWPqSUSN/9FPl8=");
            RSAKeyInfo.InverseQ = Convert.FromBase64String("LvbT5l5Cr10igxgvnrAP/XiycvB6KyjKXzcXeqhU5jB0HKxOE8r4SSmagZ51p14mj/MxxgyASRC4kLvIXAKtgaXjUwvuBHTQoMEnVVwheyXVng1SJQgYycCFJBUCBEejyNeAvxgkw5HWG3BHJGw8rc/NjtjmxlKxBeE8ndDMYbI=");

            // Starts empty, so if importing or signing fails, the reply still goes out with an
            // empty signature.
            byte[] SignedData = new byte[0];
            try
            {
                RSAalg.ImportParameters(RSAKeyInfo);
                byte[] toSigned = Encoding.ASCII.GetBytes(toSign);
                SignedData = RSAalg.SignData(toSigned, "SHA1");
            }
            catch (Exception) { }
            string s = Convert.ToBase64String(SignedData);

            string toSend = nonces + "TDSCCTLicDatBodyV001" + s + "CCEE04" + mKey;

            byte[] ToSend = new byte[toSend.Length + 1];
            ToSend[0] = CCTSIG;
            byte[] asciiBytes = Encoding.ASCII.GetBytes(toSend);
            asciiBytes.CopyTo(ToSend, 1);
            // Sent through the normal framing with the mask just derived from this challenge; the
            // result is ignored.
            TransmitData(ToSend);
        }

        #endregion
    }
}
