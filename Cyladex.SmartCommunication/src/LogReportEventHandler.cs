/*
 * Defines a void callback that receives its data as a Char array rather than a string.
 */
using System;


namespace Cyladex.SmartCommunication
{
    public delegate void LogReportEventHandler(Char[] data);

}
