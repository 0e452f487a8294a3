/*
 * Sensor turns raw integer readings into display text: mType chooses a conversion, and a formatter
 * then applies mDecimals and a unit. Readings at or above NbtConstants.MAX_SENS are status codes
 * and map to fixed texts before any conversion runs. Analog sensors scale a reading linearly
 * between mMin and mMax according to mSignal, while pulse sensors reuse those three fields through
 * PulseCountPerTotalUnit, RTUnitsPerTotalUnit and TimeBase. The static methods convert in both
 * directions between raw values and dim percent, temperature, humidity and lux, and NbtConstants
 * supplies the codes that all of these switch on.
 */
using System;

namespace Cyladex.SmartLogic
{
    public class Sensor
    {
        public string mName;

        public string mUnit;

        /// <summary>
        /// Unit that FormatPulse appends when mShowRealTime is set; otherwise it appends mUnit.
        /// </summary>
        public string mRTUnit;

        /// <summary>
        /// Switches ConvertSensValToPulse between a rate scaled by TimeBase and a plain total, and
        /// selects which unit FormatPulse shows.
        /// </summary>
        public bool mShowRealTime;

        /// <summary>
        /// One of the NbtConstants.SENS_* codes; GetDisplayVal formats any code it does not list,
        /// such as SENS_DARK, SENS_DIM or SENS_SUN, as lux.
        /// </summary>
        public int mType;

        /// <summary>
        /// Holds a SIGNAL_* code for analog sensors; pulse sensors store their TimeBase code in
        /// this same field.
        /// </summary>
        public int mSignal;

        /// <summary>
        /// A value of 1 or 2 selects the format strings in FormatAnalog and FormatPulse, and any
        /// other value truncates to a whole number. GetDisplayVal(int) also passes it to
        /// Math.Round, which throws for digit counts outside 0 to 15.
        /// </summary>
        public int mDecimals;

        /// <summary>
        /// Value that a raw reading of zero (or 180 for 4-20 mA) maps to in ConvertSensValToAnalog;
        /// pulse sensors keep PulseCountPerTotalUnit here instead.
        /// </summary>
        private float mMin;

        /// <summary>
        /// Value that the top of the raw span maps to in ConvertSensValToAnalog; pulse sensors keep
        /// RTUnitsPerTotalUnit here instead.
        /// </summary>
        private float mMax;

        public int[] mFnc;

        public int[] mLd1;

        public int[] mLd2;

        public int[] mLd3;

        public int mLevel;

        public int mMode;

        public int mPreset;

        public int mTarget;

        public int mValue;

        /// <summary>
        /// Reads and writes mMin, so setting it also moves the analog lower bound;
        /// ConvertSensValToPulse divides by it.
        /// </summary>
        public float PulseCountPerTotalUnit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return mMin;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                mMin = value;
            }
        }

        public bool mProtection;

        /// <summary>
        /// Reads and writes mMax; in real-time mode it scales the rate in ConvertSensValToPulse.
        /// </summary>
        public float RTUnitsPerTotalUnit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return mMax;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                mMax = value;
            }
        }

        /// <summary>
        /// Reads and writes mSignal and holds a TIMEBASE_* code, which GetTimeBaseSeconds turns
        /// into seconds.
        /// </summary>
        public int TimeBase
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return mSignal;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                mSignal = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Sensor(string name, int type, int[] fnc, int[] ld1, int[] ld2, int[] ld3)
        {
            mUnit = "";
            mRTUnit = "";
            mName = name;
            mType = type;
            mFnc = fnc;
            mLd1 = ld1;
            mLd2 = ld2;
            mLd3 = ld3;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Sensor(string name, int type, int[] fnc, int[] ld1, int[] ld2, int[] ld3, float min, float max, string unit, int dec, int sign)
        {
            mUnit = "";
            mRTUnit = "";
            mName = name;
            mType = type;
            mFnc = fnc;
            mLd1 = ld1;
            mLd2 = ld2;
            mLd3 = ld3;
            mMax = max;
            mMin = min;
            mUnit = unit;
            mDecimals = dec;
            mSignal = sign;
        }

        /// <summary>
        /// Constructor used for pulse sensors
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Sensor(string name, int type, int[] fnc, int[] ld1, int[] ld2, int[] ld3, int pulseperunit, string unit, string rtunit, int dec, bool showRt, int rtunitsperunit, int timebase)
        {
            mUnit = "";
            mRTUnit = "";
            mName = name;
            mType = type;
            mFnc = fnc;
            mLd1 = ld1;
            mLd2 = ld2;
            mLd3 = ld3;
            // The int arguments become floats through the properties, which write mMin, mMax and
            // mSignal rather than separate fields.
            PulseCountPerTotalUnit = pulseperunit;
            mUnit = unit;
            mRTUnit = rtunit;
            mDecimals = dec;
            mShowRealTime = showRt;
            RTUnitsPerTotalUnit = rtunitsperunit;
            TimeBase = timebase;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string getModeString()
        {
            // The modes are FNC_TEMP* codes. Any other mode returns the default text.
            switch (mMode)
            {
                case NbtConstants.FNC_TEMPHEATP: return ProtectedStrings.Get(2178);
                case NbtConstants.FNC_TEMPHEAT: return ProtectedStrings.Get(2194);
                case NbtConstants.FNC_TEMPVENT: return ProtectedStrings.Get(2206);
                case NbtConstants.FNC_TEMPCOOL: return ProtectedStrings.Get(2218);
                case NbtConstants.FNC_TEMPAUTO: return ProtectedStrings.Get(2230);
                case NbtConstants.FNC_TEMPSTOP: return ProtectedStrings.Get(2242);
            }

            return ProtectedStrings.Get(2254);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDisplayVal(double value)
        {
            string text = "";

            switch (mType)
            {
                case NbtConstants.SENS_TEMP:
                case NbtConstants.SENS_AIRZ:
                case NbtConstants.SENS_DAIKIN: text = value.ToString(ProtectedStrings.Get(2266)) + ProtectedStrings.Get(2276); break;
                // The cast truncates, so 55.9 shows as 55.
                case NbtConstants.SENS_VOCHT: text = (int)value + ProtectedStrings.Get(2284); break;
                case NbtConstants.SENS_ANALOG:
                case NbtConstants.SENS_WIND: text = FormatAnalog(value); break;

                case NbtConstants.SENS_PULSE:
                case NbtConstants.SENS_POWER: text = FormatPulse(value); break;

                default: text = FormatLux(value); break;
            }

            return text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetDisplayVal(int value)
        {
            string text = "";

            double val;
            if (value >= NbtConstants.MAX_SENS)
            {
                switch (value)
                {
                    case NbtConstants.ERROR_NODATA: text = ProtectedStrings.Get(2290); break;
                    case NbtConstants.ERROR_NOLOOP: text = ProtectedStrings.Get(2304); break;
                    case NbtConstants.ERROR_NOMESS: text = ProtectedStrings.Get(2318); break;
                    case NbtConstants.ERROR_NOSENS: text = ProtectedStrings.Get(2332); break;
                    case NbtConstants.ERROR_NOPOWER: text = ProtectedStrings.Get(2346); break;
                    case NbtConstants.ERROR_VERSION: text = ProtectedStrings.Get(2362); break;
                    // ERROR_ERROR (32765) and any other value in the status range, such as 32600,
                    // get the same default text.
                    default: text = ProtectedStrings.Get(2382); break;
                }

                return text;
            }

            switch (mType)
            {
                case NbtConstants.SENS_TEMP:
                case NbtConstants.SENS_AIRZ:
                // For example, a raw 2930 becomes 2930 / 10.0 - 273 = 20.0 before formatting. The
                // raw-value guard in ConvertSensValToTemp never fires here, because readings of
                // 32512 and above have already returned.
                case NbtConstants.SENS_DAIKIN: text = ConvertSensValToTemp(value).ToString(ProtectedStrings.Get(2396)) + ProtectedStrings.Get(2406); break;

                case NbtConstants.SENS_VOCHT: text = ConvertSensValToHum(value) + ProtectedStrings.Get(2414); break;

                case NbtConstants.SENS_ANALOG:
                case NbtConstants.SENS_WIND:
                    {
                        // Rounding happens before FormatAnalog applies its own format. Math.Round
                        // rounds half to even, so with mDecimals 0 a value of 2.5 becomes 2 and
                        // 2.6 becomes 3.
                        val = System.Math.Round(ConvertSensValToAnalog(value), mDecimals);
                        text = FormatAnalog(val);
                        break;
                    }

                case NbtConstants.SENS_PULSE:
                case NbtConstants.SENS_POWER:
                    {
                        val = System.Math.Round(ConvertSensValToPulse(value), mDecimals);
                        text = FormatPulse(val);
                        break;
                    }

                default:
                    {
                        // ConvertSensValToLux already rounds to the same size tiers as FormatLux,
                        // so the second rounding leaves the value as it is; raw values above 240
                        // convert to 0.
                        text = FormatLux(ConvertSensValToLux(value));
                        break;
                    }
            }

            return text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string FormatLux(double val)
        {
            string text = ProtectedStrings.Get(2420);
            string text2 = "" + val;
            // Values of 10000 or more take a different suffix from ProtectedStrings.
            if (val >= 10000.0)
            {
                text = ProtectedStrings.Get(2430);
            }

            try
            {
                if (val > 20.0)
                {
                    text2 = "" + System.Math.Round(val, 0);
                }
                else if (val >= 1.0)
                {
                    text2 = "" + System.Math.Round(val, 1);
                }
                else if (val != 0.0)
                {
                    text2 = "" + System.Math.Round(val, 2);
                }
            }
            catch (Exception)
            {
            }

            return text2 + text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string FormatAnalog(double val)
        {
            string text = "";
            if (mDecimals == 2)
            {
                text = val.ToString(ProtectedStrings.Get(2436));
            }
            else if (mDecimals == 1)
            {
                text = val.ToString(ProtectedStrings.Get(2448));
            }
            else
            {
                // The cast truncates toward zero: 7.9 gives 7 and -7.9 gives -7.
                text = "" + (int)val;
            }

            text += mUnit;
            if (text.Length > 6)
            {
                text = ProtectedStrings.Get(2458);
            }

            return text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string FormatPulse(double val)
        {
            string text = "";
            if (mDecimals == 2)
            {
                text = val.ToString(ProtectedStrings.Get(2474));
            }
            else if (mDecimals == 1)
            {
                text = val.ToString(ProtectedStrings.Get(2486));
            }
            else
            {
                text = "" + (int)val;
            }

            if (mShowRealTime)
            {
                text += mRTUnit;
            }
            else
            {
                text += mUnit;
            }

            // When the text is too long, the unit is dropped first, and only if it is still over 6
            // characters is the overflow text used. Only the unit just appended is cut off, so an
            // empty or null unit leaves the text unchanged.
            if (text.Length > 6)
            {
                if (mShowRealTime)
                {
                    text = text.Substring(0, text.Length - (mRTUnit ?? "").Length);
                }
                else
                {
                    text = text.Substring(0, text.Length - (mUnit ?? "").Length);
                }

                if (text.Length > 6)
                {
                    text = ProtectedStrings.Get(2496);
                }
            }

            return text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int GetTimeBaseSeconds(int val)
        {
            switch (val)
            {
                case NbtConstants.TIMEBASE_SEC: return 1;
                case NbtConstants.TIMEBASE_MIN: return 60;
                case NbtConstants.TIMEBASE_UUR: return 3600;
                case NbtConstants.TIMEBASE_DAG:
                case NbtConstants.TIMEBASE_24H: return 86400;
            }

            return 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ConvertDimValToPerc(int val)
        {
            int[] dimVals = new int[]
            {
                0, 2, 5, 7, 10, 12, 15, 17, 20, 22, 25, 28, 30,
                33, 35, 38, 40, 43, 45, 48, 51, 53, 56, 58, 61,
                63, 66, 68, 71, 73, 76, 79, 81, 84, 86, 89, 91,
                94, 96, 99, 102, 104, 107, 109, 112, 114, 117,
                119, 122, 124, 127, 130, 132, 135, 137, 140, 142,
                145, 147, 150, 153, 155, 158, 160, 163, 165, 168,
                170, 173, 175, 178, 181, 183, 186, 188, 191, 193,
                196, 198, 201, 204, 206, 209, 211, 214, 216, 219,
                221, 224, 226, 229, 232, 234, 237, 239, 242, 244,
                247, 249, 252, 255
            };

            for (int i = 0; i < dimVals.Length; i++)
            {
                if (val == dimVals[i])
                {
                    return i;
                }
            }

            // 3 is not in the table; returning 255 pairs with ConvertPercToDimVal, which maps 255
            // to 3.
            if (val == 3)
            {
                return 255;
            }

            return (int)System.Math.Round(val / 255.0 * 100, 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ConvertPercToDimVal(int val)
        {
            int[] dimVal = new int[]
            {
                0, 2, 5, 7, 10, 12, 15, 17, 20, 22, 25,
                28, 30, 33, 35, 38, 40, 43, 45, 48, 51,
                53, 56, 58, 61, 63, 66, 68, 71, 73, 76,
                79, 81, 84, 86, 89, 91, 94, 96, 99, 102,
                104, 107, 109, 112, 114, 117, 119, 122,
                124, 127, 130, 132, 135, 137, 140, 142,
                145, 147, 150, 153, 155, 158, 160, 163,
                165, 168, 170, 173, 175, 178, 181, 183,
                186, 188, 191, 193, 196, 198, 201, 204,
                206, 209, 211, 214, 216, 219, 221, 224,
                226, 229, 232, 234, 237, 239, 242, 244,
                247, 249, 252, 255, 3
            };

            if (val >= 0 && val <= 100)
            {
                return dimVal[val];
            }
            else if (val == 255)
            {
                return 3;
            }

            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ConvertSensValToTemp(int val)
        {
            if (val < 32765)
            {
                return val / 10.0 - 273;
            }

            return val;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ConvertTempToSensVal(double val)
        {
            if (val < -40 || val > 80)
            {
                return 0;
            }
            return (int)((val + 40) * 2);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ConvertSensValToHum(int val)
        {
            if (val <= 100)
            {
                return val;
            }

            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ConvertHumToSensVal(double val)
        {
            if (val < 0 || val > 100)
            {
                return 0;
            }

            return (int)System.Math.Round(val, 0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double ConvertSensValToLux(int val)
        {
            double value = 0;

            if (val <= 240)
            {
                value = System.Math.Pow(10, val / 40.0) - 1;
                if (value == 255)
                {
                    value = 254;
                }

                if (value > 20)
                {
                    value = System.Math.Round(value, 0);
                }
                else if (value >= 1)
                {
                    value = System.Math.Round(value, 1);
                }
                else
                {
                    value = System.Math.Round(value, 2);
                }
            }

            return value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int ConvertLuxToSensVal(double val)
        {
            if (val < 0)
            {
                return 0;
            }
            else if (val > 999999)
            {
                return 240;
            }

            return (int)(System.Math.Log10(val + 1) * 40);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double ConvertSensValToAnalog(int value)
        {
            double val = 0;

            if (mSignal == NbtConstants.SIGNAL_0_5V || mSignal == NbtConstants.SIGNAL_0_10V)
            {
                val = ((mMax - mMin) / 1023f) * value + mMin;
            }
            else if (mSignal == NbtConstants.SIGNAL_0_20mA)
            {
                val = ((mMax - mMin) / 900f) * value + mMin;
            }
            else if (mSignal == NbtConstants.SIGNAL_4_20mA)
            {
                val = ((mMax - mMin) / 720f) * (value - 180) + mMin;
            }

            return val;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public double ConvertSensValToPulse(int value)
        {
            double val = 0;

            if (mShowRealTime)
            {
                val = value * ((double)RTUnitsPerTotalUnit * GetTimeBaseSeconds(TimeBase)) / (3600.0 * PulseCountPerTotalUnit);
            }
            else
            {
                val = ((double)value) / PulseCountPerTotalUnit;
            }

            return val;
        }
    }

    /// <summary>
    /// Integer codes shared by the sensor and item logic. Some names share a value: FNC_LCD and
    /// FNC_TEMPMODE are both 30, FNC_TEMPONOFF and FNC_READERS are both 104, and FNC_OINTERF and
    /// FNC_TEMPVENT are both 105. A C# switch can therefore list only one name from each pair.
    /// </summary>
    public class NbtConstants
    {
        public const int ICON_ALL = 0;

        public const int ICON_LIGHT = 1;

        public const int ICON_DEVICE = 2;

        public const int ICON_MOOD = 3;

        public const int ICON_MOTOR = 4;

        public const int ICON_SENSOR = 5;

        public const int ICON_AUDIO = 6;

        public const int ICON_URL = 7;

        public const int ICON_NOCHANGE = 8;

        public const int BTN_UP = 1;

        public const int BTN_DOWN = 2;

        public const int BTN_MENU = 3;

        public const int BTN_ONOFF = 4;

        public const int BTN_MODE = 5;

        public const int BTN_SPEED = 6;

        public const int BTN_DAY = 7;

        public const int BTN_NIGHT = 8;

        public const int BTN_STANDBY = 9;

        public const int FNC_NO = 0;

        public const int FNC_REL = 1;

        public const int FNC_DIM = 2;

        public const int FNC_PROCES = 3;

        public const int FNC_IFELSE = 4;

        public const int FNC_TIMED = 5;

        public const int FNC_MTRFNC = 6;

        public const int FNC_FAN = 7;

        public const int FNC_LMD = 8;

        public const int FNC_TLM = 9;

        public const int FNC_GMD = 10;

        public const int FNC_TRANS = 11;

        public const int FNC_MOTION = 12;

        public const int FNC_REGIME = 14;

        public const int FNC_FLAG = 15;

        public const int FNC_DIMUPDOWN = 16;

        public const int FNC_DIMUP = 18;

        public const int FNC_DIMDOWN = 19;

        public const int FNC_SENSOR = 20;

        public const int FNC_TEMPUP = 21;

        public const int FNC_TEMPDOWN = 22;

        public const int FNC_TEMPDAYNIGHT = 23;

        public const int FNC_TEMPFROST = 24;

        public const int FNC_TEMPNACHT = 25;

        public const int FNC_TEMPDAG = 26;

        public const int FNC_TEMPSETNACHT = 27;

        public const int FNC_SENSLVL = 28;

        public const int FNC_TEMPSETDAG = 29;

        public const int FNC_LCD = 30;

        public const int FNC_TEMPMODE = 30;

        public const int FNC_AUDZONE = 31;

        public const int FNC_AUDIOUP = 32;

        public const int FNC_AUDIODOWN = 33;

        public const int FNC_AUDIOSWITCH = 34;

        public const int FNC_AUDIOLSRC5_DVD = 35;

        public const int FNC_AUDIOON = 36;

        public const int FNC_AUDIOOFF = 37;

        public const int FNC_AUDIOSRC1_FM = 38;

        public const int FNC_AUDIOSRC2_CD = 39;

        public const int FNC_AUDIOSRC3_HDD = 40;

        public const int FNC_AUDIOSRC4_MP3 = 41;

        public const int FNC_AUDIOSRC5_DVD = 42;

        public const int FNC_AUDIOLSRC4_MP3 = 43;

        public const int FNC_AUDIOKEY = 44;

        public const int FNC_AUDIOLON = 45;

        public const int FNC_AUDIOLOFF = 46;

        public const int FNC_AUDIOLSRC1_FM = 47;

        public const int FNC_AUDIOLSRC2_CD = 48;

        public const int FNC_AUDIOLSRC3_HDD = 49;

        public const int FNC_TPBEEP = 51;

        public const int FNC_TPKEY = 52;

        public const int FNC_SERVICE = 53;

        public const int FNC_TPDISP = 54;

        public const int FNC_MTRUPDOWN = 55;

        public const int FNC_SPEEDAND = 56;

        public const int FNC_SPEEDOR = 57;

        public const int FNC_AIRZONE = 58;

        public const int FNC_COND = 60;

        public const int FNC_SECZONE1 = 61;

        public const int FNC_TEMPPRESET = 64;

        public const int FNC_SENSEXT = 65;

        public const int FNC_AUDEXT = 66;

        public const int FNC_OPTION = 67;

        public const int FNC_TPLCDS = 68;

        public const int FNC_CLKFNC = 69;

        public const int FNC_SERVUS = 70;

        public const int FNC_AUDIOSRC6_VID = 71;

        public const int FNC_AUDIOSRC7_SAT = 72;

        public const int FNC_AUDIOSRC8_AUX = 73;

        public const int FNC_AUDIOLSRC6_VID = 74;

        public const int FNC_AUDIOLSRC7_SAT = 75;

        public const int FNC_AUDIOLSRC8_AUX = 76;

        public const int FNC_AUDIOMUTE = 77;

        public const int FNC_AUDIOKEY0 = 78;

        public const int FNC_AUDIOKEY1 = 79;

        public const int FNC_AUDIOKEY2 = 80;

        public const int FNC_AUDIOKEY3 = 81;

        public const int FNC_AUDIOKEY4 = 82;

        public const int FNC_AUDIOKEY5 = 83;

        public const int FNC_AUDIOKEY6 = 84;

        public const int FNC_AUDIOKEY7 = 85;

        public const int FNC_AUDIOKEY8 = 86;

        public const int FNC_AUDIOKEY9 = 87;

        public const int FNC_TEMPSETSTANDBY = 88;

        public const int FNC_TEMPSPAUTO = 89;

        public const int FNC_TEMPDAYSTANDBY = 90;

        public const int FNC_TEMPSTANDBYNIGHT = 91;

        public const int FNC_TEMPWINDOWOPEN = 92;

        public const int FNC_TEMPSTANDBY = 93;

        public const int FNC_TEMPAUTO = 94;

        public const int FNC_TEMPHEAT = 95;

        public const int FNC_TEMPCOOL = 96;

        public const int FNC_TEMPSPLOW = 97;

        public const int FNC_TEMPSPMED = 98;

        public const int FNC_TEMPSPHIGH = 99;

        public const int FNC_IINTERF = 100;

        public const int FNC_ROOM = 101;

        public const int FNC_LOAD = 102;

        public const int FNC_MOTORREL = 103;

        public const int FNC_TEMPONOFF = 104;

        public const int FNC_READERS = 104;

        public const int FNC_OINTERF = 105;

        public const int FNC_TEMPVENT = 105;

        public const int FNC_TEMPSTOP = 106;

        public const int FNC_TEMPHEATP = 107;

        public const int FNC_TEMPON = 108;

        public const int FNC_TEMPOFF = 109;

        /// <summary>
        /// GetDisplayVal(int) treats raw readings at or above this value as status codes; every
        /// ERROR_* code below lies in that range.
        /// </summary>
        public const int MAX_SENS = 32512;

        public const int MAX_SENSANA = 1023;

        public const int FNC_GUIGOTOPAGE = 1002;

        public const int FNC_CAM = 1003;

        public const int FNC_RGB = 217;

        public const int FNC_URL = 1005;

        public const int FNC_EXT_PROGRAM = 1009;

        public const int FNC_GRAPH = 1010;

        public const int FNC_VIDEO_DOORPHONE = 1011;

        public const int MTR_UP = 1;

        public const int MTR_DOWN = 2;

        public const int SENS_TEMP = 1;

        public const int SENS_VOCHT = 2;

        public const int SENS_DARK = 3;

        public const int SENS_DIM = 4;

        public const int SENS_SUN = 5;

        public const int SENS_AIRZ = 6;

        public const int SENS_ANALOG = 7;

        public const int SENS_DAIKIN = 101;

        public const int SENS_WIND = 102;

        public const int SENS_PULSE = 8;

        public const int SENS_POWER = 9;

        public const int ERROR_NODATA = 32767;

        public const int ERROR_NOSENS = 32766;

        public const int ERROR_ERROR = 32765;

        public const int ERROR_NOPOWER = 32764;

        public const int ERROR_NOMESS = 32763;

        public const int ERROR_NOLOOP = 32762;

        public const int ERROR_VERSION = 32752;

        /// <summary>
        /// Codes for mSignal on analog sensors; they are declared as bytes but compared against the
        /// int field.
        /// </summary>
        public const byte SIGNAL_0_5V = 0;

        public const byte SIGNAL_0_10V = 1;

        public const byte SIGNAL_0_20mA = 2;

        public const byte SIGNAL_4_20mA = 3;

        /// <summary>
        /// Codes stored through TimeBase; GetTimeBaseSeconds turns each one into a number of
        /// seconds.
        /// </summary>
        public const byte TIMEBASE_SEC = 1;

        public const byte TIMEBASE_MIN = 2;

        public const byte TIMEBASE_UUR = 3;

        public const byte TIMEBASE_DAG = 4;

        public const byte TIMEBASE_24H = 5;

        public const byte REG_AUTO = 0;

        public const byte REG_WORK = 1;

        public const byte REG_WKND = 2;

        public const byte REG_PSIM = 3;

        public const byte REG_NONE = 4;

        public const byte REG_CUST = 5;

        public const byte GUI_GOTO = 101;
    }
}
