/// <summary>
/// Simple type-based event manager to use instead of callbacks.
/// </summary>
public static partial class EventManager
{
    /// <summary>
    /// Defines a method to be called when an event is sent using
    /// EventManager.Send(Event).
    /// </summary>
    /// <typeparam name="T">The type of event that will trigger this method.</typeparam>
    /// <param name="data">The data of the event.</param>
    public delegate void OnEvent<T>(T data);

    /// <summary>
    /// Register a method to get called when an event is sent.
    /// </summary>
    /// <typeparam name="T">The event type you want to connect to.</typeparam>
    /// <param name="onEvent">The method to be called.</param>
    public static void Connect<T>(OnEvent<T> onEvent) where T : Event
    {
        // Each event type T gets its own static delegate through the nested generic class, so
        // sending one type never reaches another type's handlers. Connecting the same method twice
        // makes it run twice per Send.
        EventTypeManager<T>.onEvent += onEvent;
    }

    /// <summary>
    /// Disconnects the method from the event it was connected to before.
    /// </summary>
    /// <typeparam name="T">The event type to disconnect from.</typeparam>
    /// <param name="onEvent">The method to disconnect.</param>
    public static void Disconnect<T>(OnEvent<T> onEvent) where T : Event
    {
        // Removes one registration. Removing a method that was never connected does nothing.
        EventTypeManager<T>.onEvent -= onEvent;
    }


    /// <summary>
    /// Sends an event and calls all connected methods with the event data of
    /// the type T that are connected to the type T using Connect.
    /// </summary>
    /// <typeparam name="T">The type of the event data.</typeparam>
    /// <param name="data">The data to send to all methods connected to it.</param>
    public static void Send<T>(T data) where T : Event
    {
        // Copying to a local first means handlers that connect or disconnect during this send do
        // not change who receives it. Handlers run in connection order, and an exception stops the
        // ones after it.
        OnEvent<T> evnt = EventTypeManager<T>.onEvent;
        if (evnt != null)
        {
            evnt(data);
        }
    }

    private static class EventTypeManager<T> where T : Event
    {
        public static OnEvent<T> onEvent;
    }
}
