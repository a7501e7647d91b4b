/*
 * Testtts hands one fixed request URL to the TtsPlayer instance for playback. Start and Update do
 * nothing.
 */
using Tts;
using UnityEngine;
using UnityEngine.UI;

public class TestTTS : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Testtts()
    {
        string url             =
            "http://tts.example/ttscommon?uid=<UID>&botId=<BOT_ID>&fmt=0&text=73b2f749e2a98dab68dcce23dc21d23a&timestamp=1554950057&sign=<SIGNATURE>";
        
        TtsPlayer.GetInstance().PlayUrl(url, false);
    }
}
