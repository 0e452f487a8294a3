/*
 * Six integer constants numbered 0 to 5; as compile-time constants, their values are built into
 * callers.
 */
namespace Cyladex.SmartLogic {
    public class HSConstants {
        public const int GEEN = 0;
        public const int BOVEN = 1;
        public const int RECHTS = 2;
        public const int ONDER = 3;
        public const int LINKS = 4;
        public const int MIDDEN = 5;
    }
}
