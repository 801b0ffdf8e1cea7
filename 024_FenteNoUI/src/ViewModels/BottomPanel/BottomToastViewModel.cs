/*
 * Shows a short message in the bottom panel and hides it again with a one-shot timer. The message
 * comes either from other view models or from each history step the image operation manager
 * reports.
 */
using System.Timers;
using Timer = System.Timers.Timer;
using Common.Core.Models.History;
using Common.MVVM;

namespace FenteNo.UI.ViewModels.BottomPanel;

public class BottomToastViewModel: ObservableItem
{
    private const int ToastDuration = 1450;
    private readonly Timer _timer;
    private bool _isVisible;
    private string _message;

    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(ref _isVisible, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public BottomToastViewModel(IImageOperationManager imageOperationManager)
    {
        imageOperationManager.ImageHistoryStepChanged += OnImageHistoryStepChanged;

        // With AutoReset false, the timer fires once per Start, 1450 ms after it.
        _timer = new Timer(ToastDuration)
        {
            AutoReset = false
        };
    }

    public void ShowToast(string message)
    {
        // Detaching the handler and stopping the timer first keeps a single Elapsed handler
        // attached. It also restarts the countdown, so a toast shown while another is visible gets
        // the full duration.
        _timer.Elapsed -= OnTimerElapsed;
        _timer.Stop();
        Message = message;
        IsVisible = true;
        _timer.Elapsed += OnTimerElapsed;
        _timer.Start();
    }

    private void OnTimerElapsed(object sender, ElapsedEventArgs e)
    {
        IsVisible = false;
    }

    private void OnImageHistoryStepChanged(string stepName)
    {
        ShowToast(stepName);
    }
}
