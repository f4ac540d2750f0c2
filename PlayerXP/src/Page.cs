/*
 * Plays the video at the given address and keeps a progress marker, a buffering bar and a
 * minutes:seconds label in step with it. Playback state changes start or stop a timer that redraws
 * the marker. Storyboards slide the control panel in and out. Two flags coordinate this: one keeps
 * the panel up while the play storyboard runs, and the other records whether the pointer is over
 * the player.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace PlayerXP
{
  public partial class Page : UserControl
  {
    private DispatcherTimer Timer = new DispatcherTimer();

    private bool ControlPanelTimeLock = false;
    private bool ControlPanelMouseLock = false;

    public Page(string VideoUrl)
    {
      InitializeComponent();

      Player.Source = new Uri(VideoUrl, UriKind.RelativeOrAbsolute);
      Player.DownloadProgressChanged +=new RoutedEventHandler(Player_DownloadProgressChanged);
      Player.CurrentStateChanged += new RoutedEventHandler(Player_CurrentStateChanged);
      Player.BufferingTime = TimeSpan.FromSeconds(10);
      // 300000 ticks of 100 ns each is 30 ms between redraws.
      Timer.Interval = new TimeSpan(300000);
      Timer.Tick += new EventHandler(Timer_Tick);
      ControlPanelPlayVideoStoryboard.Completed += new EventHandler(ControlPanelPlayVideoStoryboard_Completed);
      
      ResetPlayingProgress();
    }

    private void ResetPlayingProgress()
    {
      Progress.SetValue(Canvas.LeftProperty, 0.0);
      PlayTime.Text = "00:00";
    }

    private void Player_CurrentStateChanged(object sender, RoutedEventArgs e)
    {
      if (Player.CurrentState == MediaElementState.Playing)
      {
        Timer.Start();
        ControlPanelTimeLock = true;
        ControlPanelPlayVideoStoryboard.Begin();
      }
      else
      {
        Timer.Stop();
        if (Player.CurrentState == MediaElementState.Stopped)
          ResetPlayingProgress();
      }
    }

    private void ControlPanelPlayVideoStoryboard_Completed(object sender, EventArgs e)
    {
      // When the play storyboard ends, the panel slides out only if the pointer has left the
      // player.
      if (!ControlPanelMouseLock)
        ControlPanelOutStoryboard.Begin();
      ControlPanelTimeLock = false;
    }

    private void Player_DownloadProgressChanged(object sender, RoutedEventArgs e)
    {
      BufferingProgress.Width = (Player.DownloadProgress*ProgressBar.ActualWidth);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      try
      {
        // Position as a fraction of duration, scaled to the bar width minus 8; 30 s of 120 s on a
        // 408-wide bar gives 0.25*400 = 100. Errors, such as a duration that has no time span yet,
        // are ignored until a later tick.
        double left = (Player.Position.Ticks*1.0/Player.NaturalDuration.TimeSpan.Ticks)*(ProgressBar.ActualWidth-(4 + 4));
        Progress.SetValue(Canvas.LeftProperty, left);
        // Whole minutes are used, so 75 s shows "01:15".
        PlayTime.Text = String.Format("{0:D2}:{1:D2}", (int)Player.Position.TotalMinutes, Player.Position.Seconds);
      }
      catch{}
    }

    private void PauseButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Player.Pause();
    }

    private void PlayButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Playback that has reached the end restarts from zero.
      if (Player.Position == Player.NaturalDuration)
        Player.Position = new TimeSpan(0);
      Player.Play();
    }

    private void VideoPlayer_MouseEnter(object sender, MouseEventArgs e)
    {
      // While the play storyboard runs, pointer moves only update the flag.
      if (!ControlPanelTimeLock)
        ControlPanelInStoryboard.Begin();
      ControlPanelMouseLock = true;
    }
  
    private void VideoPlayer_MouseLeave(object sender, MouseEventArgs e)
    {
      if (!ControlPanelTimeLock)
        ControlPanelOutStoryboard.Begin();
      ControlPanelMouseLock = false;
    }

    private void ProgressBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      Point mPos = e.GetPosition(ProgressBar);
      // The click's share of the bar width picks the seek point, so x 102 of 408 seeks to a
      // quarter.
      Player.Position = new TimeSpan(Convert.ToInt64(Player.NaturalDuration.TimeSpan.Ticks * (mPos.X/ProgressBar.ActualWidth)));
      // Redraws at once, even while paused when the timer is stopped.
      Timer_Tick(null, null);
    }
  }
}
