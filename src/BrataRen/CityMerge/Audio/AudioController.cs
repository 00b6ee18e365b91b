using UnityEngine;

namespace BrataRen.CityMerge.Audio
{
    public class AudioController
    {
        public static AudioController Inst { get; } = new AudioController();

        /// <summary>
        /// Plays the effect while sound is on.
        /// </summary>
        public void PlayEffect(string effectName)
        {
            if (GameDataContext.Instance.GetValue<bool>("settings.sfx"))
            {
                Debug.Log("Sound effect: " + effectName);
            }
        }
    }
}
