using System.Windows.Media;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Extensions.Interfaces
{
    /// <summary>
    /// An image that an extension shows, with its path, its catalogue model and its preview.
    /// </summary>
    public interface IExtensionItem
    {
        string ImagePath { get; set; }

        ImageSource Preview { get; set; }
    }
}
