namespace FenteNo.DAM.Core.Interfaces.Tutorial
{
    /// <summary>
    /// A tutorial hint shown over the image, with its step.
    /// </summary>
    public interface IHintViewModel
    {
        IElementStep ElementStep { get; }

        bool IsExecuted { get; set; }

        void CalculatePosition();

        void SetUseCompactSize(bool isOverlapping);
    }
}
