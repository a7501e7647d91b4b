/*
 * Sets its task name and otherwise keeps every behaviour of SpeechActionTaskEx unchanged.
 */
using UnityEngine;
using XLua;
using ModelAnimation;

/// <summary>
///item task.
/// </summary>
public class PlayContentActionTask : SpeechActionTaskEx
{

    private const string TAG = "obralin Unity--->PlayContentActionTask ";
    public PlayContentActionTask()
    {
        m_taskName = "PlayContentActionTask";
    }
}
