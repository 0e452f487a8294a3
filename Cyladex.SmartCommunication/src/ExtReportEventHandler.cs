/*
 * Defines a void callback that receives four Int32 values followed by a byte array.
 */
using System;


namespace Cyladex.SmartCommunication
{
    public delegate void ExtReportEventHandler(Int32 cen, Int32 fnc, Int32 ld, Int32 err, Byte[] data);

}
