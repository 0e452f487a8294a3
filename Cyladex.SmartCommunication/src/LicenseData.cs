/*
 * Wraps one byte, stored by the constructor in a public field that any caller can later change.
 */
namespace Cyladex.SmartCommunication
{
    public class LicenseData
    {
        public byte mLic;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LicenseData(byte lic)
        {
            mLic = lic;
        }
    }
}
