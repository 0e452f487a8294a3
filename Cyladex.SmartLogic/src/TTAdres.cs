using System;
using System.Collections.Generic;

namespace Cyladex.SmartLogic {
    /// <summary>
    /// An address made of zone and number. Equality, hash and ordering all use just these two
    /// fields.
    /// </summary>
    public class TTAdres : IComparable {
        public int mCen;
        public int mNr;

        public TTAdres(int cen, int nr) {
            mCen = cen;
            mNr = nr;
        }

        /// <summary>
        /// Objects of a derived type never equal a TTAdres, because the exact runtime types must
        /// match.
        /// </summary>
        public override bool Equals(object obj) {
            // analyze if they have the same type
            if (obj != null && obj.GetType() == GetType()) {
                TTAdres adr = (TTAdres)obj;
                if (adr.mCen == mCen && adr.mNr == mNr) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The zone goes in the high byte and the number in the low bits. For example, zone 2 and
        /// number 5 give 0x02000005 = 33554437.
        /// </summary>
        public override int GetHashCode() {
            return (mCen << 24) | (mNr);
        }

        /// <summary>
        /// Sorts by zone first, then by number. A null or a different type always sorts after this
        /// object.
        /// </summary>
        public int CompareTo(Object obj) {
            // Deze methode is nodig voor SortedList en SortedLists
            // gebruik maken van Equals om alzo te refereren
            // naar de zelf gedefinieerde Equals methode
            // ipv. object.Equals!!!

            // a.CompareTo(b)
            // returnwaarde 1 indien a > b
            // returnwaarde -1 indien a < b
            // resturnwaarde 0 indien a = b

            if (obj == null || obj.GetType() != GetType()) {
                return -1;
            }
            TTAdres adr = (TTAdres)obj;

            if (mCen < adr.mCen) {
                return -1;
            }
            if (mCen > adr.mCen) {
                return 1;
            }
            if (mNr < adr.mNr) {
                return -1;
            }
            if (mNr > adr.mNr) {
                return 1;
            }
            return 0;
        }
    };
}
