namespace FenteNo.DAM.Core.Interfaces.Printing
{
    public interface IPrintModel
    {
        /// <summary>
        /// Prints the first of the selected images.
        /// </summary>
        void Print();
    }
}
