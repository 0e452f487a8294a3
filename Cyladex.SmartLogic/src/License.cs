/*
 * Holds license, PC and activation codes. The constructor takes them in the order lic, pc, act.
 */
namespace Cyladex.SmartLogic {
    public class License {
        public string mLicCode;
        public string mActCode;
        public string mPcCode;

        public License(string lic, string pc, string act) {
            mLicCode = lic;
            mPcCode = pc;
            mActCode = act;
        }
    }
}
