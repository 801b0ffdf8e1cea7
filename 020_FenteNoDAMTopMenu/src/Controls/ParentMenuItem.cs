/*
 * Derives from the WPF MenuItem and adds only an empty constructor.
 */
using System.Windows.Controls;

namespace FenteNo.DAM.TopMenu.Controls
{
    public class ParentMenuItem : MenuItem
    {
        public ParentMenuItem()
        {
        }
    }
}
