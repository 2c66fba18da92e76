namespace Quest.Toad.Settings
{
    /// <summary>
    /// A nested settings value that takes, before it replaces the current one, the defaults of the
    /// members that stored data lacks.
    /// </summary>
    public interface ISettingsDefaults
    {
        void CopyDefaults(object defaults);
    }
}
