/*
 * Defines a void callback that receives a single Byte rather than an array.
 */
using System;


namespace Cyladex.SmartCommunication
{
    public delegate void LicReportEventHandler(Byte data);

}
