namespace GameCore.LeaderBoard
{
    /// <summary>
    /// Checks the name typed into a NickInputField (e.g. with the server) and calls onFinish when
    /// done; onFinish may be null.
    /// </summary>
    public interface UserNameValidator
    {
        void Validate(NickInputField nif, System.Action onFinish);
    }
}
