/*
 * Bundles five integers and a byte array, set once by the constructor, into public writable
 * fields.
 */
namespace Cyladex.SmartCommunication
{
    public class ReportMessage
    {
        public int mFnc;
        public int mLd;
        public int mCen;
        public int mErr;
        public int mCommand;
        public byte[] mData;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ReportMessage(int command, int cen, int fnc, int ld, int err, byte[] data)
        {
            mCommand = command;
            mFnc = fnc;
            mLd = ld;
            mCen = cen;
            mErr = err;
            mData = data;
        }
    }
}
