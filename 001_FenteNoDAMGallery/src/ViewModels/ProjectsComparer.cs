/*
 * Orders projects newest first by last edit date.
 */
using System.Collections;
using System.Collections.Generic;

namespace FenteNo.DAM.Gallery.ViewModels
{
    public class ProjectsComparer : IComparer<ProjectViewModel>
    {
        #region IComparer implementation

        public int Compare(ProjectViewModel x, ProjectViewModel y)
        {
            // A null on either side puts x first.
            if (x is null || y is null)
            {
                return -1;
            }

            // Swapping the operands turns the ascending comparison into descending order.
            return y.LastEditDate.CompareTo(x.LastEditDate);
        }

        #endregion
    }
}
