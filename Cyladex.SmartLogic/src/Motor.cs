/*
 * A named motor; mOn and mUp both start false.
 */
namespace Cyladex.SmartLogic {
    public class Motor {
        public string mName;
        public bool mOn;
        public bool mUp;

        public Motor(string name) {
            mName = name;
        }
    }
}
