using UnityEngine;

public class ModelControllerDataLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        string myTag = tag;

        // The asset name is the object's tag plus "AnimatorClipData"; the lookup finds the first
        // object with that tag, which may be a different object.
        AnimationClipData clipData = Resources.Load<AnimationClipData>(myTag + "AnimatorClipData");
        GameObject go = GameObject.FindGameObjectWithTag(myTag);

        ModelController ss = go.GetComponent<ModelController>();
        // Throws if the asset or the tagged object is missing, since neither is checked.
        ss.AddAnimationClipData(clipData.GetAnimationClipList());


    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
