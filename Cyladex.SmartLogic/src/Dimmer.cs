/*
 * A named dimmer whose level starts at zero until set.
 */
namespace Cyladex.SmartLogic {
    public class Dimmer {
        public int mLevel;
        public string mName;

        public Dimmer(string name) {
            mName = name;
        }
    }
}
