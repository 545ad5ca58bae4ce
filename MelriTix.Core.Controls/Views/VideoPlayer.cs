using System;
using MelriTix.Core.Helpers;
using Xamarin.Forms;

namespace MelriTix.Core.Controls.Views
{
    /// <summary>
    /// Video view for a platform player: Source is the video's address, AutoPlay starts it once
    /// prepared. Prepared and Error are the platform player's events (video ready, or not
    /// playable).
    /// </summary>
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(string), typeof(VideoPlayer), null);

        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create("AutoPlay", typeof(bool), typeof(VideoPlayer), false);

        public static readonly BindableProperty IsPlayingProperty = BindableProperty.Create("IsPlaying", typeof(bool), typeof(VideoPlayer), false);

        public event EventHandler Prepared;

        public event EventHandler<PlayerErrorEventArgs> Error;

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        /// <summary>
        /// Set by Play and Stop; the platform player follows it.
        /// </summary>
        public bool IsPlaying
        {
            get => (bool)GetValue(IsPlayingProperty);
            private set => SetValue(IsPlayingProperty, value);
        }

        public void Play() => IsPlaying = true;

        public void Stop() => IsPlaying = false;
    }
}
