namespace M4.Zenberix
{
    /// <summary>
    /// The second-factor types the broker names in its login answer ("type"); PIN asks for the
    /// user's PIN, QUESTIONS for answers to the security questions.
    /// </summary>
    public enum EnumLoginTypes
    {
        PIN,
        QUESTIONS
    }
}
