namespace tssinger
{
    /// <summary>
    /// Dynamics marks from softest to loudest; N is the unmarked level between MP and MF.
    /// </summary>
    public enum SuddenDynamics
    {
        PPPP,
        PPP,
        PP,
        P,
        MP,
        N,
        MF,
        F,
        FF,
        FFF,
        FFFF,
    }
} // namespace tssinger
