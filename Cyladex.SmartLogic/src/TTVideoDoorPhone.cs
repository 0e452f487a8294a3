namespace Cyladex.SmartLogic {
    public class TTVideoDoorPhone {
        // ID of this call
        public int mCallID;

        // VDP's url
        public string mUrl;

        // Name of this call
        public string mName;

        // DTMF code to establish the call
        public string mDTMF;

        // Zone
        public int mCen;

        // Function
        public int mFnc;

        // Member
        public int mLd;

        /// <summary>
        /// A call is tied to a device by zone, function and member, the same three values that make
        /// up a DeviceKey.
        /// </summary>
        public TTVideoDoorPhone(int callid, string url, int cen, int fnc, int ld, string name, string dtmf) {
            mCallID = callid;
            mUrl = url;
            mCen = cen;
            mFnc = fnc;
            mLd = ld;
            mName = name;
            mDTMF = dtmf;
        }
    }
}
