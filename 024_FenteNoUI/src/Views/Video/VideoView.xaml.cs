/*
 * Plays a video with play, pause and a seek slider, rotated by the angle the VideoViewModel
 * reports. A 100 ms DispatcherTimer copies the playback position into the slider. The
 * _updatingFromTimer flag lets SliderValueChanged tell these updates apart from user drags, so
 * only user drags seek. A media failure stops the player and passes the error to the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Infrastructure.Logics.Loggers;
using FenteNo.UI.ViewModels.Video;

namespace FenteNo.UI.Views.Video
{
    public partial class VideoView : UserControl
    {
        /// <summary>
        /// Defaults to true. The constructor and the Play and Pause handlers keep it in step with
        /// the player.
        /// </summary>
        public static readonly DependencyProperty IsPlayingProperty =
            DependencyProperty.Register(nameof(IsPlaying), typeof(bool), typeof(VideoView), new PropertyMetadata(true));

        private readonly DispatcherTimer _timer = new DispatcherTimer();

        private bool _updatingFromTimer;

        public VideoView(INotifyPropertyChanged dataContext)
        {
            InitializeComponent();
            DataContext = dataContext;

            _timer.Interval = TimeSpan.FromMilliseconds(100);
            _timer.Tick += OnTimerTick;
            _timer.Start();
            Loaded += (s, e) => _timer.Start();
            // Stopping on Unloaded keeps the timer from driving the slider while the control is
            // out of the tree, and Loaded starts it again.
            Unloaded += (s, e) => _timer.Stop();

            player.Volume = 1;
            ApplyRotateTransform();

            try
            {
                player.Play();
                IsPlaying = true;
            }
            catch (Exception e)
            {
                Log.Warning("Couldn't play video file. " + e.Message, null);
            }
        }

        public bool IsPlaying
        {
            get => (bool)GetValue(IsPlayingProperty);
            set => SetValue(IsPlayingProperty, value);
        }

        private void ApplyRotateTransform()
        {
            // An angle of 90, for example, turns the player a quarter turn through
            // LayoutTransform, so layout sizes the rotated video.
            int angle = (DataContext as VideoViewModel)?.GetRotatedAngle() ?? 0;
            if (angle != 0)
            {
                player.LayoutTransform = new RotateTransform { Angle = angle };
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Setting the slider raises SliderValueChanged, which only updates the position text
            // for timer-driven changes.
            _updatingFromTimer = true;
            try
            {
                sliderSeek.Value = player.Position.TotalSeconds;
            }
            finally
            {
                _updatingFromTimer = false;
            }
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
            player.Play();
            IsPlaying = true;
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            player.Pause();
            IsPlaying = false;
        }

        private void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            sliderSeek.Minimum = 0;
            // Without a known duration, the slider keeps the maximum it already had.
            if (player.NaturalDuration.HasTimeSpan)
            {
                sliderSeek.Maximum = player.NaturalDuration.TimeSpan.TotalSeconds;
            }
        }

        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Seeks only when the user moves the slider, not when the timer updates it.
            if (!_updatingFromTimer)
            {
                player.Position = TimeSpan.FromSeconds(sliderSeek.Value);
            }
            // Runs for both timer and user changes. For example, a position of 83 seconds shows as
            // 00:01:23.
            currentPosition.Text = player.Position.ToString(@"hh\:mm\:ss");
        }

        private void OnMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            try
            {
                // The handler is detached while the player stops and the view model is told. The
                // finally block reattaches it even if the view model throws.
                player.MediaFailed -= OnMediaFailed;
                player.Stop();
                (DataContext as VideoViewModel)?.HandleVideoPlaybackError();
            }
            finally
            {
                player.MediaFailed += OnMediaFailed;
            }
        }
    }
}
