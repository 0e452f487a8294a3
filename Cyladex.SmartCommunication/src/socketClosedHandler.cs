/*
 * Defines a parameterless void callback, so subscribers learn only that it was raised.
 */
namespace Cyladex.SmartCommunication
{
    public delegate void socketClosedHandler();

}
