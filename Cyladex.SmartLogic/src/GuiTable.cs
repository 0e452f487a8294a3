/*
 * Holds one GUI project's settings and device tables, and builds lookup indexes over the items on
 * its pages. The constructor gives every collection an empty instance and sets a 1024 by 768 size.
 * Callers fill mPages afterwards, then call BuildReferenceList and BuildIconReferenceList, which
 * walk each item of each page. Both index builders only add to their maps, so a second call
 * appends the same items again. GetEvaluation grades how many days have passed since
 * mCreationDate.
 */
using System;
using System.Collections.Generic;

namespace Cyladex.SmartLogic
{
    public class GuiTable
    {
        /// <summary>
        /// Values intended for mSkin; the constructor leaves mSkin at 0, which matches neither.
        /// </summary>
        public const int SKIN_CLASSIC = 1;

        public const int SKIN_SATINBLACK = 2;

        public int mKey;

        public string mGuiName;

        public string mServerName;

        public string mProsoftVersion;

        public string mRuntimeVersion;

        public string mCentralesString;

        public DateTime mCreationDate;

        public bool mSerialPort;

        public bool mFullscreen;

        public bool mAudioFB;

        /// <summary>
        /// Set only by the constructor and read through GetValue, so it cannot change after
        /// construction.
        /// </summary>
        private bool mValue;

        public int mPortNr;

        public int mBreedte;

        public int mHoogte;

        public long mTime;

        public List<License> mLicenses;

        public List<TTPage> mPages;

        public SortedList<int, TTCentrale> mCentrales;

        public SortedList<int, TTVideoDoorPhone> mVideoDoorPhones;

        public SortedList<TTAdres, Sensor> mSensors;

        public SortedList<TTAdres, Audio> mAudio;

        public SortedList<TTAdres, Motor> mMotors;

        public SortedList<TTAdres, Dimmer> mDimmers;

        public SortedList<TTAdres, RGBFunctie> mRGBRefs;

        public SortedList<TTAdres, Alarm> mAlarms;

        public SortedList<DeviceKey, List<Item>> mDeviceRefs;

        public SortedList<int, List<Item>> mIconRefs;

        public int mSkin;

        public GuiTable(bool value)
        {
            mGuiName = "";
            mProsoftVersion = "";
            // The runtime version text comes from ProtectedStrings by index rather than from a
            // literal.
            mRuntimeVersion = ProtectedStrings.Get(2508);
            mCentralesString = "";
            mBreedte = 1024;
            mHoogte = 768;
            mValue = value;
            mPages = new List<TTPage>();
            mDeviceRefs = new SortedList<DeviceKey, List<Item>>();
            mIconRefs = new SortedList<int, List<Item>>();
            mSensors = new SortedList<TTAdres, Sensor>();
            mAudio = new SortedList<TTAdres, Audio>();
            mMotors = new SortedList<TTAdres, Motor>();
            mRGBRefs = new SortedList<TTAdres, RGBFunctie>();
            mAlarms = new SortedList<TTAdres, Alarm>();
            mLicenses = new List<License>();
            mDimmers = new SortedList<TTAdres, Dimmer>();
            mCentrales = new SortedList<int, TTCentrale>();
            mVideoDoorPhones = new SortedList<int, TTVideoDoorPhone>();
        }

        public bool GetValue()
        {
            return mValue;
        }

        /// <summary>
        /// Groups every item under a DeviceKey of controller, function and address, creating each
        /// list the first time its key is seen, and in the same pass records dimmer and RGB
        /// addresses. An item that recurs on several pages lands in one list once per occurrence.
        /// </summary>
        public void BuildReferenceList()
        {
            int i;
            int j;
            int cen;

            for (i = 0; i < mPages.Count; i++)
            {
                for (j = 0; j < mPages[i].mItems.Count; j++)
                {
                    cen = mPages[i].mItems[j].mCentrale;
                    int fnc = mPages[i].mItems[j].mFnc;
                    DeviceKey key = new DeviceKey(cen, fnc, mPages[i].mItems[j].mLd);
                    List<Item> value;
                    if (mDeviceRefs.ContainsKey(key))
                    {
                        value = mDeviceRefs[key];
                        value.Add(mPages[i].mItems[j]);
                    }
                    else
                    {
                        value = new List<Item>();
                        value.Add(mPages[i].mItems[j]);
                        mDeviceRefs.Add(key, value);
                    }

                    // A dimmer function registers one Dimmer per controller and address; when
                    // several items share an address, the name of the first one found wins.
                    if (fnc == NbtConstants.FNC_DIM && !mDimmers.ContainsKey(new TTAdres(cen, mPages[i].mItems[j].mLd)))
                    {
                        mDimmers.Add(new TTAdres(cen, mPages[i].mItems[j].mLd), new Dimmer(mPages[i].mItems[j].mName));
                    }

                    // An RGB function registers an RGBFunctie the same way, first name found
                    // wins.
                    if (fnc == NbtConstants.FNC_RGB && !mRGBRefs.ContainsKey(new TTAdres(cen, mPages[i].mItems[j].mLd)))
                    {
                        mRGBRefs.Add(new TTAdres(cen, mPages[i].mItems[j].mLd), new RGBFunctie(mPages[i].mItems[j].mName));
                    }
                }
            }
        }

        /// <summary>
        /// Groups every item by its icon number, so mIconRefs[k] lists all items that use icon k,
        /// in page order and then item order.
        /// </summary>
        public void BuildIconReferenceList()
        {
            for (int i = 0; i < mPages.Count; i++)
            {
                for (int j = 0; j < mPages[i].mItems.Count; j++)
                {
                    List<Item> value;
                    int k = mPages[i].mItems[j].mIcon;
                    if (mIconRefs.ContainsKey(k))
                    {
                        value = mIconRefs[k];
                        value.Add(mPages[i].mItems[j]);
                    }
                    else
                    {
                        value = new List<Item>();
                        value.Add(mPages[i].mItems[j]);
                        mIconRefs.Add(k, value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 3, 2, 1 or 0 while under one, two, three or four days have passed since
        /// mCreationDate. Returns -1 once four days are reached, if the date lies in the future, or
        /// if any step throws.
        /// </summary>
        public int GetEvaluation()
        {
            try
            {
                DateTime localTime = DateTime.Now;
                if (localTime.CompareTo(mCreationDate) == -1)
                {
                    return -1;
                }

                TimeSpan dif = localTime.Subtract(mCreationDate);
                // The cast truncates fractions, so 86399.9 seconds counts as 86399 and still
                // returns 3.
                long diff = (long)dif.TotalSeconds;
                // 345600 seconds is four days; the inner checks step down by 86400 seconds, one
                // day each.
                if (diff < 345600)
                {
                    // Example: 30 hours is 108000 seconds, not under 86400 but under 172800, so
                    // the result is 2.
                    if (diff < 86400)
                    {
                        return 3;
                    }

                    if (diff < 172800)
                    {
                        return 2;
                    }

                    if (diff < 259200)
                    {
                        return 1;
                    }

                    return 0;
                }

                return -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
