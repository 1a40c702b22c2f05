namespace tssinger
{
    /// <summary>
    /// The mode of a key mark.
    /// </summary>
    public enum Mode
    {
        MAJOR,
        MINOR,
    }
} // namespace tssinger
