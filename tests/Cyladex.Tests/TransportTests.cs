/*
 * Checks the connection life cycle through Tds_Port: connectDone after Connect, and socketClosed
 * with a false IsConnected when the peer closes. It then checks a second Connect on the same
 * object, no socketClosed after the port's own Close, and a false Connect where nothing listens.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cyladex.SmartCommunication;
using Xunit;

namespace Cyladex.Tests
{
    public class TransportTests
    {
        [Fact]
        public void ConnectNoticesThePeerClosingAndConnectsAnew()
        {
            using (Peer peer = new Peer())
            {
                Tds_Port port = new Tds_Port("127.0.0.1", peer.Port, "SN1", 7);
                ManualResetEventSlim done = new ManualResetEventSlim();
                ManualResetEventSlim closed = new ManualResetEventSlim();
                port.connectDone += () => done.Set();
                port.socketClosed += () => closed.Set();

                Assert.True(port.Connect());
                // Connect can return before Accept because the listener's backlog completes the
                // handshake.
                peer.Accept();
                Assert.True(done.Wait(5000));
                Assert.True(port.IsConnected());

                peer.CloseClient();
                Assert.True(closed.Wait(5000));
                Assert.False(port.IsConnected());

                done.Reset();
                Assert.True(port.Connect());
                peer.Accept();
                Assert.True(done.Wait(5000));
                Assert.True(port.IsConnected());

                closed.Reset();
                port.Close();
                Assert.False(port.IsConnected());
                Assert.False(closed.Wait(300));
            }
        }

        [Fact]
        public void ConnectFailsWhereNothingListens()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener frees the port the system just picked, so nothing should be
            // listening there.
            listener.Stop();

            Assert.False(new Tds_Port("127.0.0.1", free, "SN1", 7).Connect());
        }
    }
}
