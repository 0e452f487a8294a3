/*
 * Defines a void callback whose single argument is a text string.
 */
namespace Cyladex.SmartCommunication
{
    public delegate void debugMessageHandler(string txt);

}
