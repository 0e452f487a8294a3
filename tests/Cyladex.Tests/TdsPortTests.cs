/*
 * Drives a Tds_Port against a Peer on loopback. xUnit builds the class anew for each test, so each
 * test starts with a connection that the constructor has opened and accepted, and Dispose closes
 * both ends. The tests cover the licence challenge and status, masking, command framing, acks and
 * retries, incoming frames, and raw bytes. Waits are bounded, mostly to five seconds, so a missing
 * frame or event fails the test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cyladex.SmartCommunication;
using Xunit;

namespace Cyladex.Tests
{
    public class TdsPortTests : IDisposable
    {
        private Peer mPeer = new Peer();
        private Tds_Port mPort;

        public TdsPortTests()
        {
            mPort = new Tds_Port("127.0.0.1", mPeer.Port, "SN42", 1234);
            Assert.True(mPort.Connect());
            mPeer.Accept();
        }

        public void Dispose()
        {
            mPort.Close();
            mPeer.Dispose();
        }

        private static byte[] Unmask(byte[] frame, byte mask)
        {
            byte[] plain = (byte[])frame.Clone();
            for (int i = 2; i < plain.Length; i++)
                plain[i] ^= mask;
            return plain;
        }

        private static void AssertChecksum(byte[] frame)
        {
            // The unmasked checksum is the byte sum of all earlier bytes, STX and len included,
            // modulo 256.
            byte sum = 0;
            for (int i = 0; i < frame.Length - 1; i++)
                sum += frame[i];
            Assert.Equal(sum, frame[frame.Length - 1]);
        }

        /// <summary>Sends the challenge 1, 2, 4, 8 (xor 15), acks the answer and returns it unmasked.</summary>
        private byte[] Challenge()
        {
            // 1 ^ 2 ^ 4 ^ 8 is 15, which is why the answer is unmasked with 15.
            mPeer.Send(Peer.Frame(0, 13, 1, 2, 4, 8));
            byte[] answer = Unmask(mPeer.ReadFrame(), 15);
            mPeer.Send(10);
            return answer;
        }

        private static T Next<T>(BlockingCollection<T> events)
        {
            T item;
            Assert.True(events.TryTake(out item, 5000));
            return item;
        }

        private object Pop()
        {
            // pop blocks until an entry is queued, so it runs on a task whose wait is bounded.
            Task<object> popped = Task.Run(() => mPort.pop());
            Assert.True(popped.Wait(5000));
            return popped.Result;
        }

        [Fact]
        public void TheChallengeIsAnsweredAndTheStatusSetsActivated()
        {
            ManualResetEventSlim sig = new ManualResetEventSlim();
            BlockingCollection<byte> lic = new BlockingCollection<byte>();
            mPort.SigReport += () => sig.Set();
            mPort.LicReport += (b) => lic.Add(b);

            byte[] answer = Challenge();
            Assert.True(sig.Wait(5000));
            AssertChecksum(answer);
            Assert.Equal(13, answer[2]);
            string text = Encoding.ASCII.GetString(answer, 3, answer.Length - 4);
            Assert.StartsWith("TDSCCTLicReqBodyV001SN42", text);

            mPeer.Send(Peer.Frame(0, 14, 2));
            Assert.Equal(2, ((LicenseData)Pop()).mLic);
            Assert.Equal(2, Next(lic));
            Assert.True(mPort.mActivated);

            // This status comes masked with 15, while the first came unmasked; both are read.
            // Status 2 sets mActivated and 0 clears it.
            mPeer.Send(Peer.Frame(15, 14, 0));
            Assert.Equal(0, ((LicenseData)Pop()).mLic);
            Assert.Equal(0, Next(lic));
            Assert.False(mPort.mActivated);
        }

        [Fact]
        public void AfterTheChallengeTheWireIsMaskedBothWays()
        {
            Challenge();
            // Set directly, so commands go out without a licence status.
            mPort.mActivated = true;

            Task<int> sent = Task.Run(() => mPort.FunctionGet(1, 2, 0x0304));
            byte[] frame = mPeer.ReadFrame();
            // Command 6, then cen, fnc and the load number high byte first (0x0304 as 3 and 4),
            // all masked with 15.
            Assert.Equal(Peer.Frame(15, 6, 1, 2, 3, 4), frame);
            mPeer.Send(10);
            Assert.Equal(0, sent.Result);

            mPeer.Send(Peer.Frame(15, 16, 1, 2, 0, 9, 0, 77));
            ReportMessage report = (ReportMessage)Pop();
            Assert.Equal(9, report.mLd);
            Assert.Equal(new byte[] { 77 }, report.mData);
        }

        [Fact]
        public void CommandsAreFramedAndWaitForTheAck()
        {
            // Before activation the call returns 0, yet nothing goes out.
            Assert.Equal(0, mPort.FunctionSet(1, 2, 0x0304, 5, new byte[] { 6, 7 }));
            Assert.True(mPeer.Silent(300));

            mPort.mActivated = true;
            Task<int> sent = Task.Run(() => mPort.FunctionSet(1, 2, 0x0304, 5, new byte[] { 6, 7 }));
            byte[] frame = mPeer.ReadFrame();
            // Command 7, cen 1, fnc 2, load 3 and 4, then 5 and the two data bytes. len 10 is the
            // eight data bytes plus 2, and 47 is the sum 2 + 10 + 7 + 1 + 2 + 3 + 4 + 5 + 6 + 7.
            Assert.Equal(new byte[] { 2, 10, 7, 1, 2, 3, 4, 5, 6, 7, 47 }, frame);
            Assert.False(sent.Wait(200));
            mPeer.Send(10);
            Assert.Equal(0, sent.Result);

            List<int> loads = new List<int>();
            for (int i = 0; i < 150; i++)
                loads.Add(0x100 + i);
            sent = Task.Run(() => mPort.FunctionGroupGet(1, 2, loads));
            // 150 loads go out as two frames of command 9. The first holds 100 loads in 200 bytes;
            // the second holds the last 50 in 100 bytes and starts at load 0x164, sent as 1 and
            // 100.
            byte[] first = mPeer.ReadFrame();
            // The first frame is answered with 13 instead of the ack 10; the second frame still
            // follows.
            mPeer.Send(13);
            byte[] second = mPeer.ReadFrame();
            mPeer.Send(10);
            Assert.Equal(0, sent.Result);
            Assert.Equal(2 + 3 + 200 + 1, first.Length);
            Assert.Equal(2 + 3 + 100 + 1, second.Length);
            Assert.Equal(new byte[] { 9, 1, 2, 1, 100 }, second[2..7]);
            AssertChecksum(second);
        }

        [Fact]
        public void WithoutAnAckACommandIsTriedThreeTimesThenThePortCloses()
        {
            mPort.mActivated = true;
            Task<int> sent = Task.Run(() => mPort.FunctionLog(4, 1));
            byte[] frame = Peer.Frame(0, 3, 4, 1);
            for (int i = 0; i < 3; i++)
                Assert.Equal(frame, mPeer.ReadFrame());
            Assert.Equal(-2, sent.Result);
            Assert.False(mPort.IsConnected());
        }

        [Fact]
        public void ReportsBecomeEventsAndQueueEntries()
        {
            BlockingCollection<string> events = new BlockingCollection<string>();
            mPort.ExtReport += (cen, fnc, ld, err, data) => events.Add("ext " + cen + " " + fnc + " " + ld + " " + err + " " + data[0]);
            mPort.IntReport += (data) => events.Add("int " + string.Join(",", data));
            mPort.LogReport += (text) => events.Add("log " + new string(text));
            mPort.AlarmReport += (cen, ld, beeps, opt, lines) => events.Add("alarm " + cen + " " + ld + " " + beeps + " " + opt + " " + lines[0] + "/" + lines[1]);
            mPort.SDReport += (b) => events.Add("sd");

            // a wrong checksum is dropped whole
            byte[] bad = Peer.Frame(0, 16, 1, 2, 0, 3, 0, 9);
            // Raising the checksum by one makes the frame fail its check, so the next event seen
            // comes from the good frame.
            bad[bad.Length - 1]++;
            mPeer.Send(bad);

            mPeer.Send(Peer.Frame(0, 16, 1, 2, 0x01, 0x05, 4, 9));
            // ld is 0x01 * 256 + 0x05 = 261. The same frame raises ExtReport and also queues a
            // ReportMessage.
            Assert.Equal("ext 1 2 261 4 9", Next(events));
            ReportMessage ext = (ReportMessage)Pop();
            Assert.Equal(new int[] { 16, 1, 2, 261, 4 }, new int[] { ext.mCommand, ext.mCen, ext.mFnc, ext.mLd, ext.mErr });
            Assert.Equal(new byte[] { 9 }, ext.mData);

            mPeer.Send(Peer.Frame(0, 15, 3, 8, 9));
            ReportMessage device = (ReportMessage)Pop();
            Assert.Equal(15, device.mCommand);
            Assert.Equal(3, device.mFnc);
            Assert.Equal(new byte[] { 8, 9 }, device.mData);

            mPeer.Send(Peer.Frame(0, 5, 1, 2, 3, 4, 0, 0));
            Assert.Equal("int 1,2,3,4", Next(events));
            mPeer.Send(Peer.Frame(0, 12, (byte)'o', (byte)'k'));
            Assert.Equal("log ok", Next(events));
            mPeer.Send(Peer.Frame(0, 4, 1, 0, 0, 7, 5, 6, 0, 2, (byte)'A', (byte)'B', 1, (byte)'C'));
            // The handler gets 6 before 5, though the frame carries 5 and then 6.
            Assert.Equal("alarm 1 7 6 5 AB/C", Next(events));
            mPeer.Send(Peer.Frame(0, 17, 1));
            Assert.Equal("sd", Next(events));

            Task<object> waiting = Task.Run(() => mPort.pop());
            Assert.False(waiting.Wait(200));
            // stop releases a waiting pop, which then returns null.
            mPort.stop();
            Assert.True(waiting.Wait(5000));
            Assert.Null(waiting.Result);
        }

        [Fact]
        public void RawBytesGoOutUnframedAndAnswersComeBackInOrder()
        {
            Assert.Equal(2, mPort.Send("AT"));
            // Send returns the count written. With a count of 3, only the first three bytes go
            // out, and no framing is added to either call.
            Assert.Equal(3, mPort.Send(new byte[] { 65, 66, 67, 68 }, 3));
            Assert.Equal(new byte[] { 65, 84, 65, 66, 67 }, mPeer.Read(5));

            // the SD frame behind the bytes tells when they are in
            ManualResetEventSlim sd = new ManualResetEventSlim();
            mPort.SDReport += (x) => sd.Set();
            mPeer.Send(79, 75, 33);
            mPeer.Send(Peer.Frame(0, 17, 1));
            Assert.True(sd.Wait(5000));
            byte b;
            // The returned count is 3 with 79 and then 2 with 75, so it includes the byte being
            // taken.
            Assert.Equal(3, mPort.ReadByte(out b));
            Assert.Equal(79, b);
            Assert.Equal(2, mPort.ReadByte(out b));
            Assert.Equal(75, b);

            // ClearBuffer drops the 33 still waiting, so ReadByte then returns 0.
            mPort.ClearBuffer();
            Assert.Equal(0, mPort.ReadByte(out b));
        }
    }
}
