/*
 * Defines a void callback type that receives four Int32 values and a string array.
 */
using System;
namespace Cyladex.SmartCommunication
{
    public delegate void AlarmReportEventHandler(Int32 cen, Int32 ld, Int32 beeps,
                                                        Int32 opt, string[] lines);

}
