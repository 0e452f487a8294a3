/*
 * Defines a parameterless void callback that serves as a bare signal with no payload.
 */
namespace Cyladex.SmartCommunication
{
    public delegate void connectDoneHandler();

}
