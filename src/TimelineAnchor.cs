using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

//Put this on the same Gameobject with [PlayableDirector] in timeline, so that timeline works with the character;
//
//Bindings:
//Binding Key(Track names in timeline, its value will be read from in this script) ===> Binding Target(Animation to bind , in a playableDirector)--------
//                                                                                                                                                     |
//                                                                                                                                                     |  setbindins to ==> Binding Value (Any object in game)
//                                                                                                                                                     |
//about from prefab ==> Binding Instance (Actually run timeline only uses Binding Instance, which is an instance of playableDirector's binding) --------
//
//Camera Part:
//In CameraTimeline, always name the cinemachine camera's binding in the playabledirector as "Camera";
//
//Character Part:
//Modify the Track name of the character in timeline as "Char", then the character in timeline will route :
//                                                                                                                                                     
//                                                                                   ===>   "charName"(C# string property  of TimelineAnchor) public in the editor
//

public class TimelineAnchor : MonoBehaviour
{
    [System.Serializable]
    public class ObjectBinderInfo
    {
        public Transform point;
        public string name;
        [HideInInspector] public Transform target;
    }

    public string charName;
    public ObjectBinderInfo[] binder;

    [HideInInspector]
    public PlayableDirector director;

    public const string cameraName = "Camera";
    public const string charConstName = "Char";

    Dictionary<string, PlayableBinding> bindingDict = new Dictionary<string, PlayableBinding>();


    void Start()
    {
        director = GetComponent<PlayableDirector>();

        // When several outputs share a track name, only the first is kept.
        foreach (PlayableBinding binding in director.playableAsset.outputs)
        {
            if (!bindingDict.ContainsKey(binding.streamName))
            {
                bindingDict.Add(binding.streamName, binding);
            }
        }

        if (bindingDict.ContainsKey(cameraName))
        {
            // The "Camera" track drives the CinemachineBrain on the main camera.
            director.SetGenericBinding(bindingDict[cameraName].sourceObject, Camera.main.GetComponent<Cinemachine.CinemachineBrain>());
        }

        // GameObject.Find only returns active objects and gives null when none has this name.
        GameObject charObj = GameObject.Find(charName);
        if (bindingDict.ContainsKey(charConstName))
        {
            director.SetGenericBinding(bindingDict[charConstName].sourceObject, charObj);
        }
        // Forced so every helper point looks up its target again at start.
        UpdateBinder(true);

        director.Play();
        director.initialTime = 0;
        director.time = 0;
    }

    void Update()
    {
        // Time is advanced by hand each frame, and the object is destroyed once it passes the
        // duration.
        director.time += Time.deltaTime;
        if (director.duration < director.time)
        {
            Destroy(gameObject);
        }
    }

    void OnPlayableDirectorStopped(PlayableDirector aDirector)
    {
        if (director == aDirector)
        {
            Destroy(gameObject);
        }
    }

    void UpdateBinder(bool argForceInit)
    {
        for (int i = 0; i < binder.Length; i++)
        {
            ObjectBinderInfo info = binder[i];

            // Without forcing, only targets still missing are looked up, so found ones are not
            // searched for every frame.
            if (argForceInit || info.target == null)
            {
                var go = GameObject.Find(info.name);
                if (go != null)
                {
                    info.target = go.transform;
                }
            }
            if (info.target != null)
            {
                // Each helper point copies its target's position. Points with no target stay where
                // they are.
                info.point.position = info.target.position;
            }
        }
    }

    /// <summary>
    /// Runs after Update, so points pick up positions that targets reached this frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateBinder(false);
    }
}
