// Stand-in for the Unity engine (UnityEngine.AudioSettings): the audio output's configuration.
// Nothing is heard; the values are those of Unity's default output.
namespace UnityEngine
{
	public struct AudioConfiguration
	{
		public int dspBufferSize;
		public int sampleRate;
	}

	public sealed class AudioSettings
	{
		public static AudioConfiguration GetConfiguration()
		{
			return new AudioConfiguration { dspBufferSize = 1024, sampleRate = 48000 };
		}
	}
}
