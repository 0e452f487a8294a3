/*
 * Pins down by example how Sensor turns raw readings into display text and converts values both
 * ways. It also checks how DeviceKey, IndexedDeviceKey and TTAdres order and compare as SortedList
 * keys. The helpers fill all four int-array arguments with one shared two-element array of zeros.
 */
using System.Collections.Generic;
using System.Linq;
using Cyladex.SmartLogic;
using Xunit;

namespace Cyladex.Tests
{
    // The texts from ProtectedStrings are empty (the stand-in): these assert what the code computes around them.
    public class SensorTests
    {
        private static readonly int[] None = new int[2];

        private static Sensor Plain(int type)
        {
            return new Sensor("s", type, None, None, None, None);
        }

        private static Sensor Analog(float max, string unit, int signal)
        {
            return new Sensor("s", NbtConstants.SENS_ANALOG, None, None, None, None, 0, max, unit, 0, signal);
        }

        private static Sensor Pulse(string unit, bool realTime)
        {
            return new Sensor("s", NbtConstants.SENS_PULSE, None, None, None, None, 1000, unit, unit + "/h", 0, realTime, 1, NbtConstants.TIMEBASE_UUR);
        }

        [Fact]
        public void RawValuesBecomeDisplayText()
        {
            // 2950 shows as 22, the value ConvertSensValToTemp gives for it.
            Assert.Equal("22", Plain(NbtConstants.SENS_TEMP).GetDisplayVal(2950));
            Assert.Equal("55", Plain(NbtConstants.SENS_VOCHT).GetDisplayVal(55));
            // Expected analog texts: raw 512 on 0-5V with max 1023 gives 512, 450 on 0-20mA with
            // max 900 gives 450, 540 on 4-20mA with max 100 gives 50, and a signal value other
            // than the named constants gives 0.
            Assert.Equal("512V", Analog(1023, "V", NbtConstants.SIGNAL_0_5V).GetDisplayVal(512));
            Assert.Equal("450V", Analog(900, "V", NbtConstants.SIGNAL_0_20mA).GetDisplayVal(450));
            Assert.Equal("50V", Analog(100, "V", NbtConstants.SIGNAL_4_20mA).GetDisplayVal(540));
            Assert.Equal("0V", Analog(100, "V", 9).GetDisplayVal(540));
            // With 1000 as the seventh argument, 5000 is expected as 5 with the first unit, or
            // with the second unit when realTime is true.
            Assert.Equal("5m3", Pulse("m3", false).GetDisplayVal(5000));
            Assert.Equal("5m3/h", Pulse("m3", true).GetDisplayVal(5000));
            // 80 shows as 99, the value ConvertSensValToLux(80) gives.
            Assert.Equal("99", Plain(NbtConstants.SENS_DARK).GetDisplayVal(80));
        }

        [Fact]
        public void StatusCodesStartAtMaxSens()
        {
            Sensor humidity = Plain(NbtConstants.SENS_VOCHT);
            // Values below MAX_SENS show as numbers; MAX_SENS itself and ERROR_NODATA do not.
            Assert.Equal("0", humidity.GetDisplayVal(NbtConstants.MAX_SENS - 1));
            Assert.Equal("", humidity.GetDisplayVal(NbtConstants.MAX_SENS));
            Assert.Equal("", humidity.GetDisplayVal(NbtConstants.ERROR_NODATA));
        }

        [Fact]
        public void LongTextsOverflow()
        {
            Assert.Equal("", Analog(100000, "kW", NbtConstants.SIGNAL_0_5V).GetDisplayVal(1023));
            Assert.Equal("", Analog(10000000, "", NbtConstants.SIGNAL_0_5V).GetDisplayVal(1023));
            // a pulse text drops its unit first, and only the unit: digits alike stay
            Assert.Equal("12345", Pulse("kWh", false).GetDisplayVal(12345.0));
            Assert.Equal("123455", new Sensor("s", NbtConstants.SENS_PULSE, None, None, None, None, 1, "", "5", 0, true, 1, NbtConstants.TIMEBASE_UUR).GetDisplayVal(123455.0));
            // Seven digits do not fit even once the unit is dropped.
            Assert.Equal("", Pulse("kWh", false).GetDisplayVal(1234567.0));
            Assert.Equal("", Pulse("", false).GetDisplayVal(1234567.0));
            // a null unit, as a caller may give, is no unit
            foreach (bool realTime in new[] { false, true })
                Assert.Equal("", new Sensor("s", NbtConstants.SENS_PULSE, None, None, None, None, 1, null, null, 0, realTime, 1, NbtConstants.TIMEBASE_UUR).GetDisplayVal(1234567.0));
        }

        [Fact]
        public void ValuesConvertBothWays()
        {
            Assert.Equal(50, Sensor.ConvertDimValToPerc(127));
            Assert.Equal(39, Sensor.ConvertDimValToPerc(100));
            // 3 and 255 map onto each other in both directions, while percentages of 101 and -1
            // give 0.
            Assert.Equal(255, Sensor.ConvertDimValToPerc(3));
            Assert.Equal(100, Sensor.ConvertDimValToPerc(255));
            Assert.Equal(new[] { 127, 255, 3, 0, 0 }, new[] { 50, 100, 255, 101, -1 }.ToList().ConvertAll(Sensor.ConvertPercToDimVal));

            Assert.Equal(22.0, Sensor.ConvertSensValToTemp(2950));
            Assert.Equal(32765.0, Sensor.ConvertSensValToTemp(32765));
            // The expected values fit (t + 40) * 2, so 21.5 gives 123. Values past either end give
            // 0, as -40 itself does.
            Assert.Equal(new[] { 123, 0, 240, 0, 0 }, new[] { 21.5, -40, 80, 80.5, -40.5 }.ToList().ConvertAll(Sensor.ConvertTempToSensVal));

            Assert.Equal(100, Sensor.ConvertSensValToHum(100));
            Assert.Equal(0, Sensor.ConvertSensValToHum(101));
            // 55.4 gives 55, and values outside 0 to 100 give 0.
            Assert.Equal(new[] { 55, 0, 0 }, new[] { 55.4, -1, 100.5 }.ToList().ConvertAll(Sensor.ConvertHumToSensVal));

            // 240 shows as 999999 and 241 as 0. In the other direction, -1 gives 0 and 1e7 gives
            // 240.
            Assert.Equal(new[] { 99.0, 999999.0, 0.0, 2.2, 0.06 }, new[] { 80, 240, 241, 20, 1 }.ToList().ConvertAll(Sensor.ConvertSensValToLux));
            Assert.Equal(new[] { 80, 0, 240 }, new[] { 99, -1, 1e7 }.ToList().ConvertAll(Sensor.ConvertLuxToSensVal));
        }
    }

    public class KeyTests
    {
        [Fact]
        public void KeysOrderAndCompareInASortedList()
        {
            SortedList<DeviceKey, int> devices = new SortedList<DeviceKey, int>();
            // Keys are added out of order. Values then come back sorted by the first number, then
            // the second, then the third.
            devices.Add(new DeviceKey(2, 1, 1), 0);
            devices.Add(new DeviceKey(1, 3, 1), 1);
            devices.Add(new DeviceKey(1, 2, 9), 2);
            devices.Add(new DeviceKey(1, 2, 3), 3);
            Assert.Equal(new[] { 3, 2, 1, 0 }, devices.Values);
            // A separate instance with the same numbers is found, so lookups go by comparison, not
            // by reference.
            Assert.True(devices.ContainsKey(new DeviceKey(1, 2, 9)));

            SortedList<IndexedDeviceKey, int> indexed = new SortedList<IndexedDeviceKey, int>();
            indexed.Add(new IndexedDeviceKey(1, 2, 3, 5), 0);
            indexed.Add(new IndexedDeviceKey(1, 2, 3, 4), 1);
            Assert.Equal(new[] { 1, 0 }, indexed.Values);
            Assert.False(new IndexedDeviceKey(1, 2, 3, 4).Equals(new IndexedDeviceKey(1, 2, 3, 5)));
            // A plain key does not equal an indexed key with the same three numbers, and it sorts
            // before that key.
            Assert.False(new DeviceKey(1, 2, 3).Equals(new IndexedDeviceKey(1, 2, 3, 0)));
            Assert.Equal(-1, new DeviceKey(1, 2, 3).CompareTo(new IndexedDeviceKey(1, 2, 3, 0)));

            SortedList<TTAdres, int> addresses = new SortedList<TTAdres, int>();
            addresses.Add(new TTAdres(2, 0), 0);
            addresses.Add(new TTAdres(1, 7), 1);
            addresses.Add(new TTAdres(1, 5), 2);
            Assert.Equal(new[] { 2, 1, 0 }, addresses.Values);
            Assert.True(addresses.ContainsKey(new TTAdres(1, 7)));
            Assert.Equal(-1, new TTAdres(1, 7).CompareTo(null));
        }
    }
}
