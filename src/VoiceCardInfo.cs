/*
 * Playable card data: title, image, intent and a list of VoiceUrl entries that PlayPannel plays
 * from the front. Each VoiceUrl classifies itself by which of its TTS and music voices has a URL.
 */
using System;
using System.Collections.Generic;

public class VoiceCardInfo
{
    public class VoiceUrl
    {
        public static int TYPE_INVALID = 0;
        public static int TYPE_TTS_ONLY = 1;
        public static int TYPE_MUISC_ONLY = 2;
        public static int TYPE_TTS_MUSIC_MIX = 3;

        public jce.Voice tts;

        public jce.Voice music;

        public jce.Voice effect;

        public string ttsText = String.Empty;

        /// <summary>
        /// Bit flags: a TTS URL sets 1 and a music URL sets 2, so both give 1|2 = 3,
        /// TYPE_TTS_MUSIC_MIX. Both tts and music must be non-null.
        /// </summary>
        public int GetVoiceType()
        {
            bool hasTTS = !String.IsNullOrEmpty(tts.url);
            bool hasMusic = !String.IsNullOrEmpty(music.url);
            int type = TYPE_INVALID;

            if (hasTTS)
            {
                type |= TYPE_TTS_ONLY;
            }
            if (hasMusic)
            {
                type |= TYPE_MUISC_ONLY;
            }
            return type;
        }

    }

    public string title;

    public string imageUrl;

    public List<VoiceCardInfo.VoiceUrl> voiceUrlList;

    public string intent;

    public string showInfo;

    public VoiceCardInfo()
    {
        title = String.Empty;
        imageUrl = String.Empty;
        // The list starts empty so callers can Add right away; intent and showInfo are left null.
        voiceUrlList = new List<VoiceCardInfo.VoiceUrl>();
    }
}
