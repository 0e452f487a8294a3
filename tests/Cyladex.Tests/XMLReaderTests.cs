/*
 * Tests XMLReader by writing a panel description to a temporary file in an inverted byte form and
 * checking the GuiTable that comes back. WritePanel and Read are the shared path: the xml is UTF-8
 * encoded, three trailing bytes are appended, every byte is inverted, and a new reader parses the
 * file. The Panel constant holds one of each element kind, so a single read covers gui settings,
 * licenses, door phones, centrales, a page with its items, sensors, audio zones, motors and
 * alarms. Other tests remove one attribute with Replace, or call the table's reference and
 * evaluation methods on their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Cyladex.SmartLogic;
using Xunit;

namespace Cyladex.Tests
{
    public class XMLReaderTests
    {
        /// <summary>
        /// All six Items share these attributes, so they differ only in their type, locality,
        /// param, key and name values.
        /// </summary>
        private const string ItemAttrs = "param1=\"0\" xpos=\"10\" ypos=\"4\" local=\"false\" option=\"false\" borderWidth=\"0\" borderHeight=\"20\" stateColorRed=\"1\" stateColorGreen=\"2\" stateColorBlue=\"3\" defaultState=\"0\" rotation=\"0\" hotSpot=\"false\" oppXPos=\"0\" oppYPos=\"0\" oppWidth=\"0\" oppHeight=\"0\" shortTrailing=\"false\"";
        /// <summary>
        /// All three Sensors share these values; value0 and value1 give the 1 and 2 that the pulse
        /// sensor's mFnc is expected to hold.
        /// </summary>
        private const string SensorAttrs = "value0=\"1\" value1=\"2\" time0=\"3\" time1=\"4\" threshold0=\"5\" threshold1=\"6\" hysteresis0=\"7\" hysteresis1=\"8\"";

        public const string Panel =
            "<Panel><Gui serialPort=\"false\" serverName=\"127.0.0.1\" portNr=\"5010\" fullscreen=\"true\" breedte=\"800\" hoogte=\"480\" day=\"2\" month=\"3\" year=\"2024\" skin=\"2\" key=\"99\" guiName=\"House\" prosoftVersion=\"4.1\" centralesString=\"1;2\" />" +
            "<License productName=\"Panel\" productID=\"PC1\" customer=\"Smith\" />" +
            "<VideoDoorphone indexNumber=\"3\" VDPInt=\"1\" SIPDomain=\"sip.local\" ip1=\"1\" ip2=\"20\" ip3=\"4\" name=\"Door\" />" +
            "<Centrale name=\"Main\" number=\"0\" indexNumber=\"5\" />" +
            "<Page code=\"Living\" bitmap=\"living.png\" red=\"10\" green=\"20\" blue=\"30\" cols=\"4\">" +
            "<Item type=\"1\" locality=\"0\" param3=\"2\" param2=\"5\" name=\"a\" background=\"Ceiling\" " + ItemAttrs + " />" +
            "<Item type=\"1\" locality=\"0\" param3=\"2\" param2=\"5\" name=\"b\" background=\"Ceiling 2\" " + ItemAttrs + " />" +
            "<Item type=\"1\" locality=\"0\" param3=\"217\" param2=\"6\" name=\"c\" background=\"Strip\" " + ItemAttrs + " />" +
            "<Item type=\"1\" locality=\"0\" param3=\"0\" param2=\"7\" name=\"d\" background=\"Never\" " + ItemAttrs + " />" +
            "<Item type=\"1\" locality=\"1010\" key=\"44\" shortCode=\"SC\" param2=\"8\" name=\"e\" background=\"Graph\" " + ItemAttrs + " />" +
            "<Item type=\"1\" locality=\"0\" param3=\"2\" param2=\"9\" name=\"f\" " + ItemAttrs + " />" +
            "<PageItem type=\"1011\" background=\"bg\" fb=\"7\" msg=\"Door\" local=\"false\" option=\"false\" borderWidth=\"32\" borderHeight=\"32\" stateColorRed=\"0\" stateColorGreen=\"0\" xpos=\"1\" ypos=\"2\" shortCode=\"D\" rotation=\"0\" hotSpot=\"false\" oppXPos=\"0\" oppYPos=\"0\" oppWidth=\"0\" oppHeight=\"0\" shortTrailing=\"false\" colorTransit=\"false\" />" +
            "<StatusLinePage indexNumber=\"6\" fb=\"4\" background=\"\" local=\"false\" option=\"false\" borderWidth=\"200\" borderHeight=\"20\" align=\"1\" defaultState=\"0\" xpos=\"0\" ypos=\"460\" name=\"Status\" rotation=\"0\" />" +
            "</Page>" +
            "<Sensor name=\"Temp\" type=\"1\" centralenumber=\"1\" function=\"20\" " + SensorAttrs + " />" +
            "<Sensor name=\"Analog\" type=\"7\" centralenumber=\"1\" function=\"21\" tempOffset=\"2\" tempIncrement=\"50\" kOrF=\"V\" optTemperature=\"1\" optTempHyst=\"3\" " + SensorAttrs + " />" +
            "<Sensor name=\"Pulse\" type=\"8\" centralenumber=\"1\" function=\"22\" rfDetectors=\"1000\" Address1=\"m3\" Address2=\"m3/h\" DoorNumber=\"0\" DoorRfOpenClose=\"true\" xx=\"1\" TypeXYH=\"3\" " + SensorAttrs + " />" +
            "<Audio name=\"Zone\" centralenumber=\"1\" number=\"2\" source0=\"FM\" source1=\"CD\" source2=\"s2\" source3=\"s3\" source4=\"s4\" source5=\"s5\" source6=\"s6\" source7=\"s7\" />" +
            "<Audio name=\"Bare\" centralenumber=\"1\" number=\"3\" />" +
            "<Motor name=\"Blinds\" type=\"1\" number=\"65539\" />" +
            "<Alarm type=\"1\" number=\"4\" funcId=\"Smoke\" funcDescription=\"Kitchen\" /></Panel>";

        /// <summary>Writes the xml inverted, then three checksum bytes that never verify, and returns the path.</summary>
        public static string WritePanel(string xml)
        {
            // A List lets the trailing bytes be added before the whole buffer is inverted in one
            // pass.
            List<byte> bytes = new List<byte>(Encoding.UTF8.GetBytes(xml));
            bytes.AddRange(new byte[] { 0, 0, 1 });
            string path = Path.GetTempFileName();
            // XOR with 0xff flips every bit, so '<' (0x3C) is stored as 0xC3, and the trailing 0,
            // 0, 1 become 0xFF, 0xFF, 0xFE.
            File.WriteAllBytes(path, bytes.ConvertAll(b => (byte)(b ^ 0xff)).ToArray());
            return path;
        }

        public static GuiTable Read(string xml)
        {
            // Each call writes a new temp file and builds a new reader over it, so tests share no
            // reader state.
            return new XMLReader(WritePanel(xml)).Read();
        }

        [Fact]
        public void APanelFileReadsIntoTheTable()
        {
            GuiTable table = Read(Panel);

            Assert.False(table.GetValue());
            Assert.Equal("House", table.mGuiName);
            Assert.Equal("127.0.0.1", table.mServerName);
            Assert.Equal(5010, table.mPortNr);
            Assert.True(table.mFullscreen);
            Assert.Equal(800, table.mBreedte);
            // The day, month and year attributes combine into mCreationDate, which GetEvaluation
            // counts from.
            Assert.Equal(new DateTime(2024, 3, 2), table.mCreationDate);
            Assert.Equal(2, table.mSkin);
            Assert.Equal(99, table.mKey);
            Assert.True(table.mAudioFB);
            Assert.Equal("4.1", table.mProsoftVersion);
            Assert.Equal("1;2", table.mCentralesString);

            // License values land in differently named fields: productID in mPcCode and customer
            // in mActCode.
            Assert.Equal("PC1", table.mLicenses[0].mPcCode);
            Assert.Equal("Smith", table.mLicenses[0].mActCode);
            // Door phones and centrales are keyed by their indexNumber, 3 and 5. SIPDomain fills
            // mUrl, and the DTMF value, which the element does not carry, reads as empty.
            Assert.Equal("sip.local", table.mVideoDoorPhones[3].mUrl);
            Assert.Equal("", table.mVideoDoorPhones[3].mDTMF);
            Assert.Equal(1, table.mCentrales[5].mPortNr);

            TTPage page = Assert.Single(table.mPages);
            Assert.Equal("Living", page.mName);
            Assert.Equal(30, page.mBackColor.B);
            Assert.True(page.mIsVideoDoorPhonePage);
            // the Item lacking its background is skipped, the one with param3 0 is not added
            Assert.Equal(new[] { "Ceiling", "Ceiling 2", "Strip", "Graph", "D", "Status" }, page.mItems.ConvertAll(i => i.mName));
            Assert.Equal(32, page.mItems[0].mImgWidth);
            Item graph = page.mItems[3];
            // Item e's locality 1010 becomes mFnc, param2 8 becomes mLd, key 44 becomes mOpt and
            // shortCode becomes mTarget, while its background gave its name.
            Assert.Equal(new object[] { 1010, 8, 44, "SC" }, new object[] { graph.mFnc, graph.mLd, graph.mOpt, graph.mTarget });
            // The PageItem takes fb as mIcon and background as mTarget, and is named by its
            // shortCode.
            Assert.Equal(new object[] { 1011, 7, "bg" }, new object[] { page.mItems[4].mFnc, page.mItems[4].mIcon, page.mItems[4].mTarget });
            // The status line gets function 1002, and its indexNumber 6 becomes the page it points
            // to.
            Assert.Equal(new object[] { 1002, 6, 1 }, new object[] { page.mItems[5].mFnc, page.mItems[5].mPageTarget, page.mItems[5].Xpos });

            // Sensors are keyed by centralenumber and function.
            Assert.Equal("Temp", table.mSensors[new TTAdres(1, 20)].mName);
            Sensor analog = table.mSensors[new TTAdres(1, 21)];
            // For type 7, kOrF, optTemperature and optTempHyst are expected as unit, decimals and
            // signal.
            Assert.Equal(new object[] { 7, "V", 1, 3 }, new object[] { analog.mType, analog.mUnit, analog.mDecimals, analog.mSignal });
            Sensor pulse = table.mSensors[new TTAdres(1, 22)];
            // For type 8, rfDetectors, Address1, Address2, DoorRfOpenClose and TypeXYH are
            // expected as pulse count, total unit, real-time unit, real-time flag and time base.
            Assert.Equal(new object[] { 1000f, "m3", "m3/h", true, 3 }, new object[] { pulse.PulseCountPerTotalUnit, pulse.mUnit, pulse.mRTUnit, pulse.mShowRealTime, pulse.TimeBase });
            Assert.Equal(new[] { 1, 2 }, pulse.mFnc);

            Audio zone = table.mAudio[new TTAdres(1, 2)];
            // Only the zone with source attributes is expected to have mAudSourceNames set; the
            // bare zone stays false.
            Assert.True(zone.mAudSourceNames);
            Assert.Equal("CD", zone.mSources[1]);
            Assert.False(table.mAudio[new TTAdres(1, 3)].mAudSourceNames);
            // The motor number 65539 is 65536 + 3 and is expected under TTAdres(1, 3), while the
            // alarm numbered 4 lands under TTAdres(0, 4).
            Assert.Equal("Blinds", table.mMotors[new TTAdres(1, 3)].mName);
            Assert.Equal(new[] { "Smoke", "Kitchen" }, table.mAlarms[new TTAdres(0, 4)].mLines);
        }

        [Fact]
        public void AnUnreadableFileGivesNoTable()
        {
            // Three inputs are expected to give null: a path that does not exist, a file of only
            // three bytes, and a panel whose Gui lacks prosoftVersion.
            Assert.Null(new XMLReader(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).Read());
            string shortFile = Path.GetTempFileName();
            File.WriteAllBytes(shortFile, new byte[] { 1, 2, 3 });
            Assert.Null(new XMLReader(shortFile).Read());
            Assert.Null(Read(Panel.Replace("prosoftVersion=\"4.1\"", "")));
        }

        [Fact]
        public void SkinWithoutKeyResetsBoth()
        {
            // Dropping only key is expected to set skin 2 back to 1 and leave key at 0.
            GuiTable table = Read(Panel.Replace("key=\"99\"", ""));
            Assert.Equal(1, table.mSkin);
            Assert.Equal(0, table.mKey);
        }

        [Fact]
        public void ReferenceListsGroupTheItems()
        {
            GuiTable table = Read(Panel);
            table.BuildReferenceList();
            table.BuildIconReferenceList();

            // Ceiling and Ceiling 2 share type 1, param3 2 and param2 5, so they fall under one
            // DeviceKey; the status line is keyed by 1, 1002 and 0.
            Assert.Equal(2, table.mDeviceRefs[new DeviceKey(1, 2, 5)].Count);
            Assert.Equal("Status", Assert.Single(table.mDeviceRefs[new DeviceKey(1, 1002, 0)]).mName);
            // The six items that were read give five keys, because the two ceilings share one.
            Assert.Equal(5, table.mDeviceRefs.Count);
            // Only Ceiling is expected as a dimmer, and Strip, with param3 217 and param2 6, as
            // the RGB entry at TTAdres(1, 6).
            Assert.Equal("Ceiling", Assert.Single(table.mDimmers).Value.mName);
            Assert.Equal("Strip", table.mRGBRefs[new TTAdres(1, 6)].mName);
            // mIconRefs groups the items by icon: five items sit under icon 4, and the PageItem
            // sits alone under its fb of 7.
            Assert.Equal(5, table.mIconRefs[4].Count);
            Assert.Equal("D", Assert.Single(table.mIconRefs[7]).mName);
        }

        /// <summary>
        /// Each case sets the creation date that many seconds back. The expected count is 3 minus
        /// the whole days elapsed, so just under one day leaves 3, and both just over four days and
        /// a date in the future give -1.
        /// </summary>
        [Theory]
        [InlineData(86400 - 60, 3)]
        [InlineData(86400 + 60, 2)]
        [InlineData(172800 + 60, 1)]
        [InlineData(259200 + 60, 0)]
        [InlineData(345600 + 60, -1)]
        [InlineData(-60, -1)]
        public void TrialDaysCountFromTheCreationDate(int secondsAgo, int days)
        {
            // The table is built directly rather than read, since only mCreationDate matters here.
            GuiTable table = new GuiTable(false);
            table.mCreationDate = DateTime.Now.AddSeconds(-secondsAgo);
            Assert.Equal(days, table.GetEvaluation());
        }
    }
}
