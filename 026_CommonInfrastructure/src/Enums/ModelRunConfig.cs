namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Where the image engine runs its machine-learning models.
    /// </summary>
    public enum ModelRunConfig
    {
        Cpu,
        Gpu
    }
}
