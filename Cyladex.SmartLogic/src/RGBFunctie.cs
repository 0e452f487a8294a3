/*
 * A named function holding three byte channels, each starting at zero.
 */
namespace Cyladex.SmartLogic {
    public class RGBFunctie {
        public byte mRood;
        public byte mGroen;
        public byte mBlauw;
        public string mName;

        public RGBFunctie(string name) {
            mName = name;
        }
    }
}
