/*
 * Defines a parameterless void callback type, so a handler gets no data from whoever invokes it.
 */
namespace Cyladex.SmartCommunication
{
    public delegate void CCTSigEventHandler();

}
