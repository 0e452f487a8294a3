/*
 * Defines a void callback whose only argument is a byte array.
 */
using System;


namespace Cyladex.SmartCommunication
{
    public delegate void IntReportEventHandler(Byte[] data);

}
