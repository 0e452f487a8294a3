/*
 * A page holding a name, a source string, a background colour, an integer key, and lists of items
 * and cameras.
 */
using System.Collections.Generic;

namespace Cyladex.SmartLogic {
    public class TTPage {
        public System.Collections.Generic.List<Item> mItems;
        public System.Collections.Generic.List<Camera> mCams;
        public string mName;
        public string mSrc;
        public System.Drawing.Color mBackColor;
        public int mKey;
        public bool mIsVideoDoorPhonePage;

        public TTPage(string name, string src, System.Drawing.Color c, int key) {
            // Both lists start empty rather than null, so callers can add to them at once;
            // mIsVideoDoorPhonePage starts false.
            this.mItems = new System.Collections.Generic.List<Item>();
            this.mCams = new System.Collections.Generic.List<Camera>();
            this.mName = name;
            this.mSrc = src;
            this.mBackColor = c;
            this.mKey = key;
        }
    }
}
