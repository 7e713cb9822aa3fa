// Stand-in for the Unity engine's audio mixer (UnityEngine.Audio): a snapshot that becomes the
// mixer's current one. No sound is mixed here.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot current { get; private set; }
        public void TransitionTo(float timeToReach) { current = this; }
    }
}
