/*
 * Walks a panel file and then its central unit from the command line. It returns 1 on a wrong
 * argument count, an unreadable file or a failed connection. Otherwise it prints the table's
 * pages, sensors, audio zones, motors, alarms and counts. It then connects with the table's
 * server, port and key, reads the first queued entry as licence data, asks for one interface
 * answer and waits up to five seconds for it before closing. It returns 0 whether or not that
 * answer came.
 */
using System;
using System.Threading;
using Cyladex.SmartCommunication;
using Cyladex.SmartLogic;

namespace Cyladex.Example
{
    /// <summary>
    /// A caller's part: reads a panel file, prints its table, then asks the table's central unit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Example PANELFILE");
                return 1;
            }
            GuiTable table = new XMLReader(args[0]).Read();
            if (table == null)
            {
                Console.WriteLine("The panel file can't be read: " + args[0]);
                return 1;
            }
            table.BuildReferenceList();
            table.BuildIconReferenceList();

            Console.WriteLine("Gui " + table.mGuiName + " at " + table.mServerName + ":" + table.mPortNr);
            foreach (TTPage page in table.mPages)
                Console.WriteLine("Page " + page.mName + ": " + page.mItems.Count + " items");
            foreach (Sensor sensor in table.mSensors.Values)
                Console.WriteLine("Sensor " + sensor.mName);
            foreach (Audio audio in table.mAudio.Values)
                Console.WriteLine("Audio zone " + audio.mName);
            foreach (Motor motor in table.mMotors.Values)
                Console.WriteLine("Motor " + motor.mName);
            foreach (Alarm alarm in table.mAlarms.Values)
                Console.WriteLine("Alarm " + string.Join(" - ", alarm.mLines));
            Console.WriteLine("Device references " + table.mDeviceRefs.Count + ", dimmers " + table.mDimmers.Count + ", RGB functions " + table.mRGBRefs.Count);
            Console.WriteLine("Licensed " + table.GetValue() + ", trial days " + table.GetEvaluation());

            Tds_Port port = new Tds_Port(table.mServerName, table.mPortNr, "EXAMPLE-0001", table.mKey);
            ManualResetEventSlim answered = new ManualResetEventSlim();
            // Handlers are attached before Connect, so an event raised as soon as the connection
            // is up is not missed.
            port.SigReport += () => Console.WriteLine("Licence challenge from the unit");
            port.IntReport += (data) =>
            {
                Console.WriteLine("Interface answer " + BitConverter.ToString(data));
                answered.Set();
            };
            if (!port.Connect())
            {
                Console.WriteLine("No central unit at " + table.mServerName + ":" + table.mPortNr);
                return 1;
            }
            // The cast expects the first entry queued after connecting to be licence data.
            LicenseData lic = (LicenseData)port.pop();
            Console.WriteLine("Licence status " + lic.mLic + ", activated " + port.mActivated);

            port.InterfaceGet(1, 0, 5);
            // The result of Wait is ignored, so a missing answer shows only as a missing line.
            answered.Wait(5000);
            port.Close();
            return 0;
        }
    }
}
