namespace Common.Core.Containers.Models
{
    /// <summary>
    /// Marks the program as started by its own loader (not by a host application).
    /// </summary>
    public class LoaderApp
    {
    }
}
