/*
 * Tracks which histogram channel is shown and turns the current generator's output into an image
 * for listeners. Init subscribes to the manager and then pushes the manager's current generator.
 * After that, every generator swap and every SelectNextHistogram call raises HistogramChanged with
 * a newly created histogram.
 */
using System;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Managers;

namespace FenteNo.RightPanel.Models
{
    public class HistogramModel
    {
        private readonly IHistogramManager _histogramManager;
        private IHistogramGenerator _histogramGenerator;
        /// <summary>
        /// Holds the enum's default value until SelectNextHistogram advances it.
        /// </summary>
        private HistogramEnum _typeHistogram;

        public event Action<IImageControl> HistogramChanged;

        public HistogramModel(IHistogramManager histogramManager)
        {
            _histogramManager = histogramManager;
        }

        public void Init()
        {
            _histogramManager.HistogramGeneratorChanged += OnHistogramGeneratorChanged;
            SetHistogram(_histogramManager.HistogramGenerator);
        }

        public void SelectNextHistogram()
        {
            _typeHistogram = SwitchHistogramType();

            RaiseHistogramChanged();
        }

        private void RaiseHistogramChanged()
        {
            // With no generator yet, listeners receive null.
            IImageControl imageControl = _histogramGenerator?.CreateHistogram(_typeHistogram);
            HistogramChanged?.Invoke(imageControl);
        }

        public HistogramEnum SwitchHistogramType()
        {
            // Enum.GetValues returns members in ascending numeric order, so this picks the member
            // just above the current one. Past the last member, FirstOrDefault yields the enum's
            // default value, which restarts the cycle.
            var nextHistogram = Enum.GetValues(typeof(HistogramEnum)).Cast<HistogramEnum>()
                .FirstOrDefault(x => (int)x > (int)_typeHistogram);

            // RGB is never returned from here: when it would come next, Red is used instead.
            return nextHistogram == HistogramEnum.RGB ? HistogramEnum.Red : nextHistogram;
        }

        private void OnHistogramGeneratorChanged(IHistogramGenerator histogramGenerator)
        {
            SetHistogram(histogramGenerator);
        }

        private void SetHistogram(IHistogramGenerator histogram)
        {
            _histogramGenerator = histogram;

            RaiseHistogramChanged();
        }
    }
}
