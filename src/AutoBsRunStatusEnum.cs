namespace MELTATIX.shuitongapp
{
    /// <summary>
    /// Only two states are defined; there is no value for stopped or finished.
    /// </summary>
    public enum AutoBsRunStatusEnum
    {
        RUNNING,
        PAUSED
    }
}
