/*
 * Exposes the command-bars OnUpdate callback as a .NET event, and the named provider class handles
 * subscription.
 */
namespace ObroVik.MSO
{
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.ComEventInterface(typeof(_ICommandBarsEvents), typeof(_ICommandBarsEvents_EventProvider))]
    internal interface _ICommandBarsEvents_Event
    {
        event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;
    }
}
