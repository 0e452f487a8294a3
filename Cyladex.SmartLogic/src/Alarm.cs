/*
 * Holds an alarm's display lines, its option code and its beep count. A new alarm always starts
 * with mSnoozed false.
 */
namespace Cyladex.SmartLogic {
    public class Alarm {
        public static byte MESSAGE = 0;   // Melding
        public static byte ALARM = 1;     // alarm
        public static byte EMAIL = 2;     // alarm + email

        public bool mSnoozed;
        public string[] mLines;
        public int mOption;
        public int mBeeps;

        public Alarm(string[] lines, int opt, int beeps) {
            mLines = lines;
            mOption = opt;
            mBeeps = beeps;
        }
        public Alarm(string line1, string line2) {
            // In the two-line form the option is ALARM (1) and beeps are zero, so ("a", "b") gives
            // lines {"a", "b"}.
            mLines = new string[2] { line1, line2 };
            mOption = ALARM;
            mBeeps = 0;
        }
    }
}
