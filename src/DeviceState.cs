namespace _1258_Manager
{
    /// <summary>
    /// The connection state of the 1258.
    /// </summary>
    public enum DeviceState
    {
        None,
        Attached,
        Detached
    }
}
