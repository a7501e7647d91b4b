using UnityEngine;

namespace Tts
{
    /// <summary>
    /// Marks the object ("ModelInstance") whose tasks speak, and hands them the shared TtsPlayer.
    /// </summary>
    public class TtsPlayerComponent : MonoBehaviour
    {
        public TtsPlayer getTtsPlayer()
        {
            return TtsPlayer.GetInstance();
        }
    }
}
