/*
 * Defines the message that starts a speech-action task, which carries spoken text, animation
 * names, card data and optional TTS data, along with two small state enums.
 */
using jce;
using System.Collections.Generic;
using XLua;

public enum TTS_TYPE
{
    TTS_OFFLINE,//离线状态
    TTS_ONLINE,//在线状态
}

public enum MusicCardState
{
    MusicCardState_INVALID,
    MusicCardState___PLAY,
    MusicCardState_PAUSE,
    MusicCardState_NEXT,
    MusicCardState_PREV
}

public class SAMsg
{
    public string speechText = string.Empty;
    public string actionName = string.Empty;
    public string iconUrl = string.Empty;
    public string cardText = string.Empty;
    public string actionGroupName = string.Empty;
    public TTSCommonData tTSCommonData;
    public int waitTime;
    public List<string> actionNameList;
    public SAMsg()
    {
    }
    /// <summary>
    /// Counts as empty when the four text fields are null or empty and there is no TTS data;
    /// actionGroupName, waitTime and actionNameList are not checked.
    /// </summary>
    public bool IsMsgEmpty()
    {
        if (string.IsNullOrEmpty(speechText) && 
            string.IsNullOrEmpty(actionName) && 
            string.IsNullOrEmpty(iconUrl) && 
            string.IsNullOrEmpty(cardText) && 
            tTSCommonData == null)
        {
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return "speechText: " + speechText +
               ", actionName: " + actionName + ", actionGroupName:" + actionGroupName;
    }
}
