// Stand-in for the panel designer's export. It writes a panel file in the format XMLReader reads:
// every byte of the XML inverted, then three checksum bytes. The designer's licence seal is not
// made: the checksum bytes decode to 0, 0, 1, which never verify, so every file it writes reads as
// unlicensed.
using System.Collections.Generic;
using System.IO;

namespace Cyladex.Stubs
{
    public static class PanelWriter
    {
        public static int Main(string[] args)
        {
            List<byte> file = new List<byte>();
            foreach (byte b in File.ReadAllBytes(args[0]))
                file.Add((byte)(b ^ 0xff));
            file.Add(0 ^ 0xff);
            file.Add(0 ^ 0xff);
            file.Add(1 ^ 0xff);
            File.WriteAllBytes(args[1], file.ToArray());
            return 0;
        }
    }
}
