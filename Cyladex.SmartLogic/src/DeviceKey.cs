/*
 * A key built from three integers that compares by value, so equal keys match in hashed and sorted
 * collections; ordering is by mCen, then mFnc, then mLd.
 */
using System;

namespace Cyladex.SmartLogic {
    public class DeviceKey : IComparable {
        public int mCen;
        public int mFnc;
        public int mLd;

        public DeviceKey(int cen, int fnc, int ld) {
            mCen = cen;
            mFnc = fnc;
            mLd = ld;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            // The types must match exactly, so a DeviceKey never equals a subclass instance
            // holding the same numbers.
            if (!GetType().Equals(obj.GetType())) {
                return false;
            }
            DeviceKey cmp = (DeviceKey)obj;
            if (mCen == cmp.mCen && mFnc == cmp.mFnc && mLd == cmp.mLd) {
                return true;
            }
            return false;
        }

        public override int GetHashCode() {
            // Hashes the joined text, so (1, 2, 3) hashes "1.2.3" and equal keys get equal hashes.
            return (mCen + "." + mFnc + "." + mLd).GetHashCode();
        }

        public int CompareTo(Object obj) {
            // 0 = identical items
            // 1 = este item mag na element<n> in de tabel
            // -1 = este item mag voor element<n> in de tabel

            if (obj == null) {
                // A null or differently typed argument sorts this key first.
                return -1;
            }
            if (!GetType().Equals(obj.GetType())) {
                return -1;
            }
            DeviceKey k = (DeviceKey)obj;
            if (mCen < k.mCen) {
                return -1;
            }
            if (mCen > k.mCen) {
                return 1;
            }
            // Reached only when mCen ties; (1, 5, 0) against (1, 3, 9) returns 1 here.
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
            return 0;
        }
    }
}
