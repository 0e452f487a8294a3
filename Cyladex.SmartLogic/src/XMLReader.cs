/*
 * Loads a file whose bytes are each stored XORed with 0xff and followed by three check bytes,
 * decodes it, and turns the resulting XML into a GuiTable. The constructor reads the raw bytes
 * with readBytesPart1 and decodes them with readBytesPart2, which also compares the check bytes
 * and sets mpro; only then is mDocument loaded. Read must be called afterwards: it passes mpro
 * into a new GuiTable and then runs GeneralData and PageData, in that order, to fill it. Both
 * parsers find elements by tag name anywhere in the document and copy their attributes into the
 * table's collections. Missing optional attributes fall back to defaults, while most other
 * failures make Read return null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Drawing;

namespace Cyladex.SmartLogic
{
    public class XMLReader
    {
        /// <summary>
        /// Parsed XML used by every read method. It stays null when the constructor's load fails;
        /// GeneralData then throws on first use and Read returns null.
        /// </summary>
        private XmlDocument mDocument;
        /// <summary>
        /// False unless readBytesPart2 finds that the three trailing check bytes match the values
        /// it computes from the decoded message. Read hands it to the GuiTable constructor.
        /// </summary>
        private bool mpro;

        /// <summary>
        /// Any failure in reading, decoding or loading is swallowed here, so a bad or missing file
        /// shows up only later, as a null result from Read.
        /// </summary>
        public XMLReader(String fileName)
        {
            try
            {
                List<int> intList = new List<int>();
                // When the file is missing, intList stays empty. readBytesPart2 then asks for a
                // byte array of length -4, which throws and is caught below.
                if (File.Exists(fileName))
                {
                    intList = readBytesPart1(fileName);
                }
                byte[] decoded = readBytesPart2(intList);

                MemoryStream byteStream = new MemoryStream(decoded);
                mDocument = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the XML are not
                // fetched.
                mDocument.XmlResolver = null;
                mDocument.Load(byteStream);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Returns every byte of the file as an int, plus, as the last element, the -1 that
        /// ReadByte gives at end of file, so a file of n bytes yields n + 1 entries. Returns null
        /// if the file cannot be opened or read.
        /// </summary>
        private List<int> readBytesPart1(String fileName)
        {
            List<int> intList = null;
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open))
                {
                    intList = new List<int>();
                    int aByte = 0;
                    while (aByte >= 0)
                    {
                        // The value is added before the loop test checks it, which is how the -1
                        // end marker ends up in the list.
                        aByte = stream.ReadByte();
                        intList.Add(aByte);
                    }
                }
                return intList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Treats the list as message bytes, then three check bytes, then the -1 end marker, so the
        /// message is Count - 4 long; each byte is restored by XOR with 0xff. Fewer than four
        /// entries make the array length negative and throw, and exactly four give an empty message
        /// that later divides by zero; both end in the constructor's catch.
        /// </summary>
        private byte[] readBytesPart2(List<int> list)
        {
            byte checkA = 0;
            byte checkB = 0;
            byte checkC = 0;
            long lengthCheck = 0;
            byte[] message = new byte[list.Count - 4];
            int count = 0;
            for (count = 0; count < list.Count - 4; count++)
            {

                message[count] = (byte)(list[count] ^ 0xff);
                // Running checksum: bytes at positions 0, 7, 14 and so on are subtracted and all
                // others added. The total is clamped at zero after each step and set to 1000000 if
                // it passes 10000000000. Example with decoded bytes 10 and 20: 0 - 10 clamps to 0,
                // then 0 + 20 gives 20.
                if ((count % 7) == 0)
                {
                    lengthCheck -= message[count];
                }
                else
                {
                    lengthCheck += message[count];
                }
                if (lengthCheck < 0)
                {
                    lengthCheck = 0;
                }
                if (lengthCheck > 10000000000L)
                {
                    lengthCheck = 1000000;
                }
            }
            // Scales a small nonzero total up by repeated factors of 27 until it reaches at least
            // 1000000; a total of zero stays zero. Continuing the example, 20 becomes 540, 14580,
            // 393660 and then 10628820.
            while (lengthCheck > 0 && lengthCheck < 1000000)
            {
                lengthCheck *= 27;
            }
            // Quotient and remainder by the message length, each cut to its low 8 bits by the byte
            // cast; checkC mixes them. In the example, 10628820 / 2 = 5314410 gives checkA 106,
            // the remainder 0 gives checkB 0, and (1060 + 0) / 2 = 530 gives checkC 18.
            checkA = (byte)(lengthCheck / message.Length);
            checkB = (byte)(lengthCheck % message.Length);
            checkC = (byte)((10 * checkA + 7 * checkB) / 2);

            // After the loop, count equals Count - 4, so these three reads are the check bytes,
            // inverted back like the message. A mismatch leaves mpro false, but the message is
            // still returned and loaded.
            if (checkA == (byte)(list[count] ^ 0xff) && checkB == (byte)(list[count + 1] ^ 0xff) && checkC == (byte)(list[count + 2] ^ 0xff))
            {
                mpro = true;
            }
            return message;
        }

        /// <summary>
        /// Must follow a successful constructor load. It builds a fresh table, fills general data
        /// before pages, and returns null on any uncaught exception, discarding whatever was
        /// already filled.
        /// </summary>
        public GuiTable Read()
        {
            try
            {
                GuiTable tList = new GuiTable(mpro);
                GeneralData(tList);
                PageData(tList);
                return tList;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the first Gui element's attributes into the table's scalar settings, then the
        /// License, VideoDoorphone and Centrale elements found anywhere in the document. When a
        /// required attribute is missing, GetNamedItem returns null and the .Value access throws,
        /// which ends Read with null.
        /// </summary>
        private void GeneralData(GuiTable tList)
        {
            XmlNodeList nodeList = mDocument.GetElementsByTagName("Gui");

            // With no Gui element this is null and the next line throws.
            XmlNode node1 = nodeList[0];
            XmlNamedNodeMap genAtWords = node1.Attributes;

            tList.mSerialPort = bool.Parse(genAtWords.GetNamedItem("serialPort").Value);
            // serverName is required only when serialPort is false; with a serial port it is not
            // read at all.
            if (!tList.mSerialPort)
            {
                tList.mServerName = genAtWords.GetNamedItem("serverName").Value;
            }
            tList.mPortNr = int.Parse(genAtWords.GetNamedItem("portNr").Value);

            tList.mFullscreen = bool.Parse(genAtWords.GetNamedItem("fullscreen").Value);
            tList.mBreedte = int.Parse(genAtWords.GetNamedItem("breedte").Value);
            tList.mHoogte = int.Parse(genAtWords.GetNamedItem("hoogte").Value);

            int iDay = int.Parse(genAtWords.GetNamedItem("day").Value);
            int iMonth = int.Parse(genAtWords.GetNamedItem("month").Value);
            int iYear = int.Parse(genAtWords.GetNamedItem("year").Value);
            // An impossible date, such as day 31 in month 2, throws here and aborts the whole
            // Read.
            tList.mCreationDate = new DateTime(iYear, iMonth, iDay);

            try
            {
                tList.mAudioFB = bool.Parse(genAtWords.GetNamedItem("audioFB").Value);
            }
            catch (Exception) //objectnotFoundException
            {
                // A missing or non-boolean audioFB defaults to true.
                tList.mAudioFB = true;
            }
            try
            {
                // skin and key share one fallback. If key is missing after skin has parsed, skin
                // is still reset to 1 along with key 0.
                tList.mSkin = int.Parse(genAtWords.GetNamedItem("skin").Value);
                tList.mKey = int.Parse(genAtWords.GetNamedItem("key").Value);
            }
            catch (Exception) //objectnotFoundException
            {
                tList.mSkin = 1;
                tList.mKey = 0;
            }

            // A missing guiName leaves mGuiName as the GuiTable constructor set it.
            try
            {
                tList.mGuiName = genAtWords.GetNamedItem("guiName").Value;
            }
            catch (Exception) //objectnotFoundException
            {

            }
            // Unlike the guarded attributes above, these two have no fallback, so a missing one
            // ends Read with null.
            tList.mProsoftVersion = genAtWords.GetNamedItem("prosoftVersion").Value;
            tList.mCentralesString = genAtWords.GetNamedItem("centralesString").Value;

            // licenses

            nodeList = mDocument.GetElementsByTagName("License");
            // Each License element, in document order, becomes one entry. One with a missing
            // attribute aborts the whole read rather than being skipped.
            for (int index = 0; index < nodeList.Count; index++)
            {
                XmlNode node = nodeList.Item(index);
                XmlNamedNodeMap genAtWords1 = node.Attributes;
                // 3 licentie's: productName, productID, customer
                String productName = genAtWords1.GetNamedItem("productName").Value;
                String productID = genAtWords1.GetNamedItem("productID").Value;
                String customer = genAtWords1.GetNamedItem("customer").Value;
                tList.mLicenses.Add(new License(productName, productID, customer));
            }

            //video doorphone

            nodeList = mDocument.GetElementsByTagName("VideoDoorphone");
            for (int index = 0; index < nodeList.Count; index++)
            {
                XmlNode node = nodeList.Item(index);
                XmlNamedNodeMap genAtWords1 = node.Attributes;
                int indexNumber = int.Parse(genAtWords1.GetNamedItem("indexNumber").Value);
                int VDPInt = int.Parse(genAtWords1.GetNamedItem("VDPInt").Value);
                String SIPAdress = genAtWords1.GetNamedItem("SIPDomain").Value;
                int ip1 = int.Parse(genAtWords1.GetNamedItem("ip1").Value);
                int ip2 = int.Parse(genAtWords1.GetNamedItem("ip2").Value);
                int ip3 = int.Parse(genAtWords1.GetNamedItem("ip3").Value);
                String name = genAtWords1.GetNamedItem("name").Value;
                // Stays the empty string when the optional localIP attribute is absent.
                String localIP = "";
                try
                {
                    localIP  = genAtWords1.GetNamedItem("localIP").Value;
                }
                catch (Exception ) { }
                // Doorphones are keyed by their indexNumber attribute rather than by their
                // position in the document.
                tList.mVideoDoorPhones.Add(indexNumber, new TTVideoDoorPhone(VDPInt, SIPAdress, ip1, ip2, ip3, name, localIP));
            }

            // centrales

            nodeList = mDocument.GetElementsByTagName("Centrale");
            for (int index = 0; index < nodeList.Count; index++)
            {
                // a centrale that can't be read is skipped, the others are kept
                try
                {
                    XmlNode node = nodeList.Item(index);
                    XmlNamedNodeMap genAtWords1 = node.Attributes;
                    string sName = genAtWords1.GetNamedItem("name").Value;
                    // The stored number is one more than the attribute; for example, number="0"
                    // becomes 1. The table key is indexNumber.
                    int number = int.Parse(genAtWords1.GetNamedItem("number").Value) + 1;
                    int etikNr = int.Parse(genAtWords1.GetNamedItem("indexNumber").Value);
                    tList.mCentrales.Add(etikNr, new TTCentrale(sName, number));
                }
                catch (Exception)
                {
                
                }
            }
        }
        //end general data


        private void PageData( GuiTable tList)
        {
            // Each Page adds exactly one TTPage, and its nested items then go to mPages[index],
            // which lines up with the loop index as long as mPages is empty when PageData starts.
            // The page's own attributes are not guarded, so one bad page ends Read with null.
            XmlNodeList nodeList = mDocument.GetElementsByTagName("Page");
            for(int index = 0; index < nodeList.Count; index++)
            {
                XmlNode node = nodeList[index];
                XmlNamedNodeMap genAtWords = node.Attributes;

                String sCode = genAtWords.GetNamedItem("code").Value;
                String sBitmap = genAtWords.GetNamedItem("bitmap").Value;

                int red = int.Parse(genAtWords.GetNamedItem("red").Value);
                int green = int.Parse(genAtWords.GetNamedItem("green").Value);
                int blue = int.Parse(genAtWords.GetNamedItem("blue").Value);

                int col = int.Parse(genAtWords.GetNamedItem("cols").Value);

                // Color.FromArgb throws for a component outside 0 to 255, which also aborts Read.
                tList.mPages.Add(new TTPage(sCode, sBitmap, Color.FromArgb(red, green, blue), col));

                // GetElementsByTagName on an element matches descendants at any depth, not only
                // direct children.
                XmlNodeList itemList = ((XmlElement)node).GetElementsByTagName("Item");
                for(int index1=0; index1<itemList.Count; index1++)
                {
                    XmlNode subnode = itemList[index1];
                    XmlNamedNodeMap itemAtWords = subnode.Attributes;
                    // Only NullReferenceException, that is, a missing attribute, is caught per
                    // item, and that item is dropped. A FormatException or OverflowException from
                    // a bad number escapes and makes Read return null.
                    try
                    {
                        // The type is parsed as an int and cut to a byte, so 300 would become 44.
                        byte type = (byte)int.Parse(itemAtWords.GetNamedItem("type").Value);

			            int param3;
                        int param1;

                        int loc = int.Parse(itemAtWords.GetNamedItem("locality").Value);

                        String sCode2 = "";

			            // Locality 1010 items get param3 = 1010 and take param1 from the key
			            // attribute, with an optional shortCode. All other items must supply
			            // param3 and param1 directly.
			            if(loc  == 1010)
			            {
				            param3 = 1010;
				            param1 = int.Parse(itemAtWords.GetNamedItem("key").Value);
				            try
                            {
				                sCode2 = itemAtWords.GetNamedItem("shortCode").Value;
                            }
                            catch (Exception) //objectnotFoundException
                            {
                                // do nothing
			                }
			            }
			            else
			            {
				            param3 = int.Parse(itemAtWords.GetNamedItem("param3").Value);
				            param1 = int.Parse(itemAtWords.GetNamedItem("param1").Value);
			            }

                        int param2 = int.Parse(itemAtWords.GetNamedItem("param2").Value);

                        // For motor functions, only the low 16 bits of values above 0x10000 are
                        // kept. Example: 0x10005 becomes 5. Exactly 0x10000 is left unchanged.
                        if (param3 == NbtConstants.FNC_MTRFNC && param2 > 0x10000)
                        {
                            param2 = param2 & 0xFFFF;
                        }

                        int xpos = int.Parse(itemAtWords.GetNamedItem("xpos").Value);
                        int ypos = int.Parse(itemAtWords.GetNamedItem("ypos").Value);

                        String name = itemAtWords.GetNamedItem("name").Value;
                        bool local = bool.Parse(itemAtWords.GetNamedItem("local").Value);
                        bool option = bool.Parse(itemAtWords.GetNamedItem("option").Value);

			            // BorderWidth
                        int wid = int.Parse(itemAtWords.GetNamedItem("borderWidth").Value); 
			            // A border width or height of 0 is replaced by 32, so 0 never reaches the
			            // item.
			            if(wid == 0)
			            {
				            wid = 32;
			            }

			            // BorderHeight
                        int hei = int.Parse(itemAtWords.GetNamedItem("borderHeight").Value); 
			            if(hei == 0)
			            {
				            hei = 32;
			            }

                        int staRed = int.Parse(itemAtWords.GetNamedItem("stateColorRed").Value);
                        int staGreen = int.Parse(itemAtWords.GetNamedItem("stateColorGreen").Value);
                        int staBlue = int.Parse(itemAtWords.GetNamedItem("stateColorBlue").Value);
                        int iDefState = int.Parse(itemAtWords.GetNamedItem("defaultState").Value);

                        String sBackground = itemAtWords.GetNamedItem("background").Value;
                        int rot = int.Parse(itemAtWords.GetNamedItem("rotation").Value);
                        bool hotSpot = bool.Parse(itemAtWords.GetNamedItem("hotSpot").Value);

                        int oppxpos = int.Parse(itemAtWords.GetNamedItem("oppXPos").Value);
                        int oppypos = int.Parse(itemAtWords.GetNamedItem("oppYPos").Value);
                        int oppwid = int.Parse(itemAtWords.GetNamedItem("oppWidth").Value);
                        int opphei = int.Parse(itemAtWords.GetNamedItem("oppHeight").Value);

                        bool shortTrail = bool.Parse(itemAtWords.GetNamedItem("shortTrailing").Value);

                        // colorTransit and keepAspectRatio are optional for these items and
                        // default to false when missing or unparsable.
                        bool colorTransit = false;

                        try
                        {
                            colorTransit = bool.Parse(itemAtWords.GetNamedItem("colorTransit").Value);
                        }
                        catch (Exception ) //objectnotFoundException
                        {
                            //do nothing
                        }

                        Rectangle oppRect = new Rectangle(oppxpos, oppypos, oppwid, opphei);

                        bool keepAspRatio = false;
                        try
                        {
                            keepAspRatio = bool.Parse(itemAtWords.GetNamedItem("keepAspectRatio").Value);
                        }
                        catch(Exception ) //objectnotFoundException
                        {
                            // do nothing
                        }

                        // Items whose param3 is 0 are parsed in full but not added to the page.
                        if (param3 != 0)
                        {
                            // Arguments go in the order type, param3, param2, xpos, param1, ypos;
                            // the two loops below reuse this constructor with other values in the
                            // same positions.
                            tList.mPages[index].mItems.Add(new Item(type, param3, param2, xpos, param1, ypos, name, local, option,
                                                        wid, hei, staRed, staGreen, staBlue, iDefState, sBackground, rot, hotSpot, oppRect,
                                                        shortTrail, colorTransit, sCode2, -1, keepAspRatio));
                        }

                    }
                    catch (NullReferenceException e)
                    {
                        System.Diagnostics.Debug.WriteLine(e.Message);
                    }
                }

                // general item page

                itemList = ((XmlElement)node).GetElementsByTagName("PageItem");
                for(int index1=0; index1<itemList.Count; index1++)
                {
                    XmlNode subnode = itemList[index1];
                    XmlNamedNodeMap itemAtWords = subnode.Attributes;
                    try
                    {
                        // A video doorphone item marks the whole page as a video doorphone page.
                        // The item is still added below.
                        int type = int.Parse(itemAtWords.GetNamedItem("type").Value);
                        // The type is compared as a full int here; it is not cut to a byte as in
                        // the Item loop.
                        if (type == NbtConstants.FNC_VIDEO_DOORPHONE)
                        {
                            tList.mPages[index].mIsVideoDoorPhonePage = true;
                        }

                        String sBack = itemAtWords.GetNamedItem("background").Value;
                        int fb = int.Parse(itemAtWords.GetNamedItem("fb").Value);
                        String msg = itemAtWords.GetNamedItem("msg").Value;

                        bool local = bool.Parse(itemAtWords.GetNamedItem("local").Value);
                        bool option = bool.Parse(itemAtWords.GetNamedItem("option").Value);

                        // A border size of 0 is kept as is here, unlike the 32 fallback in the
                        // Item loop.
                        int wid = int.Parse(itemAtWords.GetNamedItem("borderWidth").Value);
                        int hei = int.Parse(itemAtWords.GetNamedItem("borderHeight").Value);

                        int staRed = int.Parse(itemAtWords.GetNamedItem("stateColorRed").Value);
                        int staGreen = int.Parse(itemAtWords.GetNamedItem("stateColorGreen").Value);

                        int xPos = int.Parse(itemAtWords.GetNamedItem("xpos").Value);
                        int yPos = int.Parse(itemAtWords.GetNamedItem("ypos").Value);

                        String sShortCode = itemAtWords.GetNamedItem("shortCode").Value;
                        int rot = int.Parse(itemAtWords.GetNamedItem("rotation").Value);

                        bool hotSpot = bool.Parse(itemAtWords.GetNamedItem("hotSpot").Value);

                        int oppxpos = int.Parse(itemAtWords.GetNamedItem("oppXPos").Value);
                        int oppypos = int.Parse(itemAtWords.GetNamedItem("oppYPos").Value);
                        int oppwid = int.Parse(itemAtWords.GetNamedItem("oppWidth").Value);
                        int opphei = int.Parse(itemAtWords.GetNamedItem("oppHeight").Value);

                        bool shortTrail = bool.Parse(itemAtWords.GetNamedItem("shortTrailing").Value);

                        // Unlike in the Item loop, colorTransit is required here, so a missing one
                        // drops this page item.
                        bool colorTransit = bool.Parse(itemAtWords.GetNamedItem("colorTransit").Value);

                        Rectangle oppRect = new Rectangle(oppxpos, oppypos, oppwid, opphei);

                        bool keepAspRatio = false;
                        try
                        {
                            keepAspRatio = bool.Parse(itemAtWords.GetNamedItem("keepAspectRatio").Value);
                        }
                        catch (Exception ) //objectnotFoundException
                        {
                            // do nothing
                        }

                        // Compared with the Item loop, 1 and the type fill the first two slots. fb
                        // and msg sit where ypos and name go there, xPos and yPos where staBlue
                        // and defaultState go, and the short code and background swap places.
                        tList.mPages[index].mItems.Add(new Item(1, type, 0, 0, 0, fb, msg, local, option,
                                            wid, hei, staRed, staGreen, xPos, yPos, sShortCode, rot, hotSpot, oppRect, shortTrail,
                                            colorTransit, sBack, -1, keepAspRatio));
                    }
                    catch (NullReferenceException e)
                    {
                        System.Diagnostics.Debug.WriteLine(e.Message);
                    }
                }

                // status line page

                itemList = ((XmlElement)node).GetElementsByTagName("StatusLinePage");
                for(int index1=0; index1<itemList.Count; index1++)
                {
                    XmlNode subnode = itemList[index1];
                    XmlNamedNodeMap itemAtWords = subnode.Attributes;
                    try
                    {
                        int indNr = int.Parse(itemAtWords.GetNamedItem("indexNumber").Value);
                        int fb = int.Parse(itemAtWords.GetNamedItem("fb").Value);

                        String sBack = itemAtWords.GetNamedItem("background").Value;

                        bool local = bool.Parse(itemAtWords.GetNamedItem("local").Value);
                        bool option = bool.Parse(itemAtWords.GetNamedItem("option").Value);

                        int wid = int.Parse(itemAtWords.GetNamedItem("borderWidth").Value);
                        int hei = int.Parse(itemAtWords.GetNamedItem("borderHeight").Value);

                        int alig = int.Parse(itemAtWords.GetNamedItem("align").Value);

                        int iDefState = int.Parse(itemAtWords.GetNamedItem("defaultState").Value);

                        int xPos = int.Parse(itemAtWords.GetNamedItem("xpos").Value);
                        int yPos = int.Parse(itemAtWords.GetNamedItem("ypos").Value);

                        String sName = itemAtWords.GetNamedItem("name").Value;
                        int rot = int.Parse(itemAtWords.GetNamedItem("rotation").Value);

                        // Status line entries become Items with 1 and 1002 fixed in the first two
                        // slots. align and defaultState fill the state colour slots, the
                        // background string goes where msg goes for page items, and indexNumber
                        // replaces the -1 the other loops pass.
                        tList.mPages[index].mItems.Add(new Item(1, 1002, 0, 0, 0, fb, sBack, local, option,
                                                wid, hei, alig, iDefState, xPos, yPos, sName, rot, false, new Rectangle(0,0,0,0), false, 
                                                false, "", indNr, false));
                                                
                    }
                    catch (NullReferenceException e)
                    {
                        System.Diagnostics.Debug.WriteLine(e.Message);
                    }
                }
            }

            /***** End Page Data *****/

            /***** Start Sensor Data *****/

            nodeList = mDocument.GetElementsByTagName("Sensor");
            // Sensor elements are read from the whole document after all pages. There is no
            // per-sensor guard, so any missing or malformed attribute aborts Read.
            for(int index=0; index < nodeList.Count; index++)
            {
                XmlNode node = nodeList[index];
                XmlNamedNodeMap genAtWords = node.Attributes;

                String name = genAtWords.GetNamedItem("name").Value;
                // Every sensor carries two slots each for values, times, thresholds and
                // hysteresis, filled from the attributes suffixed 0 and 1.
                int[] values = new int[2];
                int[] times = new int[2];
                int[] threshold= new int[2];
                int[] hyster = new int[2];

                int iType = int.Parse(genAtWords.GetNamedItem("type").Value);
                int iCenNr = int.Parse(genAtWords.GetNamedItem("centralenumber").Value);

                values[0] = int.Parse(genAtWords.GetNamedItem("value0").Value);
                values[1] = int.Parse(genAtWords.GetNamedItem("value1").Value);

                times[0] = int.Parse(genAtWords.GetNamedItem("time0").Value);
                times[1] = int.Parse(genAtWords.GetNamedItem("time1").Value);

                threshold[0] = int.Parse(genAtWords.GetNamedItem("threshold0").Value);
                threshold[1] = int.Parse(genAtWords.GetNamedItem("threshold1").Value);

                hyster[0] = int.Parse(genAtWords.GetNamedItem("hysteresis0").Value);
                hyster[1] = int.Parse(genAtWords.GetNamedItem("hysteresis1").Value);

                int functie = int.Parse(genAtWords.GetNamedItem("function").Value);

                // Analog and wind sensors carry temperature settings, and pulse and power sensors
                // carry RF detector and door settings. Other types use only the common fields.
                // Sensors are keyed by central number and function.
                if(iType == NbtConstants.SENS_ANALOG || iType == NbtConstants.SENS_WIND) 
                {
                    // float.Parse uses the current culture's number format, so the decimal
                    // separator expected in tempOffset and tempIncrement follows the machine's
                    // settings.
                    float tempOff = float.Parse(genAtWords.GetNamedItem("tempOffset").Value);
                    float tempInc = float.Parse(genAtWords.GetNamedItem("tempIncrement").Value);
                    String kOrF = genAtWords.GetNamedItem("kOrF").Value;
                    int optTemp = int.Parse(genAtWords.GetNamedItem("optTemperature").Value);
                    int optHyst = int.Parse(genAtWords.GetNamedItem("optTempHyst").Value);

                    tList.mSensors.Add(new TTAdres(iCenNr, functie), new Sensor(name, iType, values, times, threshold,
                                       hyster, tempOff, tempInc, kOrF, optTemp, optHyst));
                }
                else if(iType == NbtConstants.SENS_POWER || iType == NbtConstants.SENS_PULSE) 
                {
                    int rfDects = int.Parse(genAtWords.GetNamedItem("rfDetectors").Value);
                    String addr1 = genAtWords.GetNamedItem("Address1").Value;
                    String addr2 = genAtWords.GetNamedItem("Address2").Value;
                    int doeNummer= int.Parse(genAtWords.GetNamedItem("DoorNumber").Value);
                    bool doeRfAsC = bool.Parse(genAtWords.GetNamedItem("DoorRfOpenClose").Value);

                    int xx = int.Parse(genAtWords.GetNamedItem("xx").Value);
                    int typeXYH = int.Parse(genAtWords.GetNamedItem("TypeXYH").Value);

                    tList.mSensors.Add(new TTAdres(iCenNr, functie), new Sensor(name, iType, values, times, threshold,
			                                hyster, rfDects, addr1, addr2, doeNummer, doeRfAsC, xx, typeXYH));
                }
                else
                {
                    tList.mSensors.Add(new TTAdres(iCenNr, functie), new Sensor(name, iType, values, times, threshold, hyster));
                }
            }	
            
            /***** End Sensor Part *****/	
            /***** Start Audio Part *****/	

            nodeList = mDocument.GetElementsByTagName("Audio");
            // Each Audio element is keyed by its central number and number. It is added to the
            // table before its source names are read, so it stays even when those names are
            // missing.
            for (int index = 0; index < nodeList.Count; index++)
            {
                XmlNode node = nodeList[index];
                XmlNamedNodeMap genAtWords = node.Attributes;

                String sName = genAtWords.GetNamedItem("name").Value;
                int iCentralenumber = int.Parse(genAtWords.GetNamedItem("centralenumber").Value);
                int iNumber = int.Parse(genAtWords.GetNamedItem("number").Value);
                Audio audio = new Audio(sName);
                tList.mAudio.Add(new TTAdres(iCentralenumber, iNumber), audio);

                // Samen met centrale AP soft geupdate die audio source namen teruggeeft
                try
                {
                    // Reads source0 through source7 in order. The first missing one stops the
                    // loop, keeps the names already read and sets mAudSourceNames to false.
                    for (int index1 = 0; index1 < 8; index1++)
                    {
                        audio.mSources[index1] = genAtWords.GetNamedItem("source" + index1).Value;
                    }
                }
                catch (Exception) //objectnotFoundException
                {
                    audio.mAudSourceNames = false;
                }
            }
                
            nodeList = mDocument.GetElementsByTagName("Motor");
            for(int index=0; index<nodeList.Count; index++)
            {
                XmlNode node = nodeList[index];
                XmlNamedNodeMap genAtWords = node.Attributes;

                String sname = genAtWords.GetNamedItem("name").Value;
                int type = int.Parse(genAtWords.GetNamedItem("type").Value);
                int number = int.Parse(genAtWords.GetNamedItem("number").Value);

                // Same masking as for item param2: 0x2000A becomes 10, while values up to 0x10000
                // are kept. Motors are keyed by type and the masked number.
                if (number > 0x10000)
                {
                    number = number & 0xFFFF;
                }

                tList.mMotors.Add(new TTAdres(type, number), new Motor(sname));
            }

            nodeList = mDocument.GetElementsByTagName("Alarm");
            for (int index = 0; index < nodeList.Count; index++)
            {
                XmlNode node = nodeList[index];
                XmlNamedNodeMap genAtWords = node.Attributes;
                // The key is built from 0 and number, so two alarms with the same number and
                // different types produce equal keys. type must still parse as an integer, or Read
                // returns null.
                int type = int.Parse(genAtWords.GetNamedItem("type").Value);
                int number = int.Parse(genAtWords.GetNamedItem("number").Value);
				string alarmId = genAtWords.GetNamedItem("funcId").Value;
				string alarmDescription = genAtWords.GetNamedItem("funcDescription").Value; 
                	
				TTAdres adres = new TTAdres(0, number);
                tList.mAlarms.Add(adres, new Alarm(alarmId, alarmDescription));            
            }
        }
    }
}
