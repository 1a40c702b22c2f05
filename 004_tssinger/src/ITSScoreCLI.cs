namespace tssinger
{
    /// <summary>
    /// Builds the score the singer works from. Marks apply to the notes and rests added after
    /// them; ClearScore empties the score.
    /// </summary>
    public interface ITSScoreCLI
    {
        void ClearScore();
        void SetAlpha(double alpha);
        void AddTempoMark(double tempo);
        void AddBeatMark(Beat beat);
        void AddKeyMark(Mode mode, int fifths);
        void AddSuddenDynamicsMark(SuddenDynamics dynamics);
        void AddNote(Note note);
        void AddRest(Rest rest);
    }
} // namespace tssinger
