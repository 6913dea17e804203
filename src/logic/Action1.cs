namespace logic
{
    /// <summary>
    /// A subscriber to a model event: it gets the event's arguments and answers with a promise that
    /// resolves when it has handled them.
    /// </summary>
    public delegate Promise<T> Action1<T>(T arg);
}
