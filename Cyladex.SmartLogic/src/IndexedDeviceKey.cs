/*
 * Adds an index as a fourth ordering field after mCen, mFnc and mLd, so keys that share those
 * three still differ by mIndex.
 */
using System;

namespace Cyladex.SmartLogic {
    public class IndexedDeviceKey : DeviceKey, IComparable {
        public int mIndex;

        public IndexedDeviceKey(int cen, int fnc, int ld, int index) : base(cen, fnc, ld) {
            mIndex = index;
        }

        /// <summary>
        /// The types must match exactly, so this never equals a plain DeviceKey. The inherited hash
        /// ignores mIndex, so keys differing only in index share a hash but stay unequal.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (!GetType().Equals(obj.GetType())) {
                return false;
            }
            IndexedDeviceKey cmp = (IndexedDeviceKey)obj;
            if (mCen == cmp.mCen && mFnc == cmp.mFnc && mLd == cmp.mLd && mIndex == cmp.mIndex) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides the base CompareTo. Because the class lists IComparable again, calls through that
        /// interface reach this version.
        /// </summary>
        public int CompareTo(Object obj) {
            // 0 = identical items
            // 1 = este item mag na element<n> in de tabel
            // -1 = este item mag voor element<n> in de tabel

            if (obj == null) {
                return -1;
            }
            if (!GetType().Equals(obj.GetType())) {
                return -1;
            }
            IndexedDeviceKey k = (IndexedDeviceKey)obj;
            if (mCen < k.mCen) {
                return -1;
            }
            if (mCen > k.mCen) {
                return 1;
            }
            if (mFnc < k.mFnc) {
                return -1;
            }
            if (mFnc > k.mFnc) {
                return 1;
            }
            if (mLd < k.mLd) {
                return -1;
            }
            if (mLd > k.mLd) {
                return 1;
            }
            // Reached only when the first three fields all tie; index 2 against index 7 returns
            // -1.
            if (mIndex < k.mIndex) {
                return -1;
            }
            if (mIndex > k.mIndex) {
                return 1;
            }
            return 0;
        }
    }
}
