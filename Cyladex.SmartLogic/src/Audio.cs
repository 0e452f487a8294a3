namespace Cyladex.SmartLogic {
    public class Audio {
        public int mSource;
        public string mName;
        public string[] mSources;
        public bool mAudSourceNames;
        public int mVolume;
        public string mLine1;
        public string mLine2;

        /// <summary>
        /// Starts with the source-names flag on, both lines empty, eight null source slots, and
        /// source and volume at zero.
        /// </summary>
        public Audio(string name) {
            mAudSourceNames = true;
            mLine1 = "";
            mLine2 = "";

            mName = name;
            mSources = new string[8];
        }
    }
}
