/*
 * Holds an IP address string and a port number, stored as given.
 */
namespace Cyladex.SmartLogic {
    public class TTCentrale {
        public string mIpAddress;
        public int mPortNr;

        public TTCentrale(string ip, int port) {
            mIpAddress = ip;
            mPortNr = port;
        }
    }
}
