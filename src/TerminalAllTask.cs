/*
 * Task of type 99 (TERMINAL_TASK_TYPE) whose Start, Stop, Pause, Resume and Abandon all do
 * nothing.
 */
using System;
using ModelAnimation;
using UnityEngine;
using Tts;

public class TerminalAllTask : ISpeechActionTask
{
	public int taskType = TERMINAL_TASK_TYPE;

	public static int TERMINAL_TASK_TYPE = 99;

	public TerminalAllTask()
	{

		
	}

	public override void Pause(String res)
	{

	}

	public override void Stop(String res)
	{

	}

	public override void Resume(String res)
	{


	}

	public override void Start(SAMsg msg)
	{

	}

	public override void Abandon(String res)
	{
	}

}
