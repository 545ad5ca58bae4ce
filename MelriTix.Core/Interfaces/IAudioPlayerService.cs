/*
 * Plays audio from a file path and controls or queries playback.
 */
namespace MelriTix.Core.Interfaces
{
	public interface IAudioPlayerService
	{
		void Play(string pathToAudioFile);
		bool IsPlaying();
		void Pause();
		int GetCurrentPlayPosition();
		void Play();
		void Stop();
	}
}
