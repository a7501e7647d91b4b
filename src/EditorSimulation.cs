/*
 * A Singleton-derived class holding only a log tag string and a private constructor.
 */
using UnityEngine;

public class EditorSimulation : Singleton<EditorSimulation>
{
    const string TAG = "jdoe Unity--->EditorSimulation ";

	private EditorSimulation ()
    {
    }
}
