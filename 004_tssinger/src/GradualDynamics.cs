namespace tssinger
{
    /// <summary>
    /// The begin and end of a crescendo or diminuendo.
    /// </summary>
    public enum GradualDynamics
    {
        CRESCENDO_BEGIN,
        CRESCENDO_END,
        DIMINUENDO_BEGIN,
        DIMINUENDO_END,
    }
} // namespace tssinger
