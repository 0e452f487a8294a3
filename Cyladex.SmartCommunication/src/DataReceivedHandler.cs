/*
 * Defines a void callback that takes no arguments, so subscribers receive only the signal itself.
 */
namespace Cyladex.SmartCommunication
{
    public delegate void DataReceivedHandler();

}
