/*
 * Steps through a dictionary of string lists using coroutines and key presses. S starts
 * StartDownload, which reruns Test1 until isAllTaskCompleted. Each Test1 pass removes the queued
 * keys, stores the first remaining string in mStr and pauses. Space clears the pause and removes
 * mStr from every list, queuing any list that becomes empty. A pauses the loop, and C adds key 3,
 * restarting the run if it had finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class TestLoop : MonoBehaviour
{
    private Dictionary<int,List<string>> mDic=new Dictionary<int, List<string>>();

    private bool isAllTaskCompleted = false;
    private bool isPause = false;
    private string mStr;
    /// <summary>
    /// Keys whose lists emptied in Update. Test1 removes them later because Update is enumerating
    /// mDic when it finds them.
    /// </summary>
    private List<int> mNeedToRemoveKey;

    void Awake()
    {
       mNeedToRemoveKey = new List<int>();
       List<string> a = new List<string>()
       {
            "a",
            "b",
            "c",
       };
       
       mDic.Add(1,a);
       
       List<string> b = new List<string>()
       { 
           "a2", 
           "b2",
           "c2",
           "d2",
           "e2",
       };
       mDic.Add(2,b);
       
    }

    private IEnumerator StartDownload(Dictionary<int, List<string>> dic)
    {
      
        while (!isAllTaskCompleted)
        {
            // Test1 always waits for the end of at least one frame, so a paused run polls once per
            // frame.
            yield return StartCoroutine(Test1());
        }
    }

    private IEnumerator Test1()
    {
        yield return AssetItemCoroutineUtils.endOfFrame;
        while (!isPause)
        {
            foreach (int key in mNeedToRemoveKey)
            {
                if (mDic.ContainsKey(key))
                {
                    mDic.Remove(key);
                    UnityEngine.Debug.Log("after remove, count -->" +mDic.Count);
                }
            }
            mNeedToRemoveKey.Clear();
            // Only the first string of the first entry is taken. After Awake this is "a", and once
            // Space removes it, the next pass takes "b".
            foreach (KeyValuePair<int, List<string>> kv in mDic)
            {
                foreach (var t in kv.Value)
                {
                    UnityEngine.Debug.Log("count-->" + kv.Value.Count);
                    mStr = t;
                    UnityEngine.Debug.Log(t);
                    isPause = true;
                    yield break;
                }
 
            }
            // Once every key is gone, this stops all coroutines on this behaviour and sets the
            // completion flag, so StartDownload's loop ends.
            if (mDic.Count == 0)
            {
                UnityEngine.Debug.LogError("all finish");
                StopAllCoroutines();
                isAllTaskCompleted = true;
                yield break;
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            isPause = false;
            foreach (KeyValuePair<int, List<string>> kv in mDic)
            {
                bool a = mDic[kv.Key].Remove(mStr);
                if (a)
                {
                    UnityEngine.Debug.Log("remove-->" +  mStr);
                }
                
                if (mDic[kv.Key].Count == 0)
                {
                    mNeedToRemoveKey.Add(kv.Key);
                    UnityEngine.Debug.Log("remove key=[" +  kv.Key + "]");
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            isPause = true;
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            StartCoroutine(StartDownload(mDic));
        }
        
        if (Input.GetKeyUp(KeyCode.C))
        {
          
            if (!isAllTaskCompleted)
            {
                
                List<string> a = new List<string>()
                { 
                    "a3", 
                    "b3",
                    "c3",
                };
                // Dictionary.Add throws ArgumentException on a duplicate key, so key 3 must be
                // absent here.
                mDic.Add(3,a);
            }
            else
            {
                UnityEngine.Debug.Log("dddddddddd");
                // After completion no run is active, so the flag is reset and StartDownload is
                // started again to serve the new entry.
                isAllTaskCompleted = false;
                List<string> a = new List<string>()
                { 
                    "a31", 
                    "b31",
                    "c31",
                };
                mDic.Add(3,a);
                
                StartCoroutine(StartDownload(mDic));
            }
        }
    }
}
