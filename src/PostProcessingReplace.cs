/*
 * Applies this component's post-processing profile to the main camera's PostProcessingBehaviour on
 * start. A static reference keeps only the first instance to awake active. Later instances disable
 * themselves and log an error.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PostProcessingReplace : MonoBehaviour
{
    private static PostProcessingReplace _single;

    public PostProcessingProfile profile;

    void Awake()
    {
        if (_single == null)
        {
            _single = this;
        }
        else
        {
            // A disabled component gets no Start call, so a duplicate never overwrites the
            // camera's profile.
            enabled = false;
            string logInfo = transform.name + " : " + GetType().ToString() + " already exists on " + _single.transform.name;
            Debug.LogError(logInfo);
        }
    }

    // Use this for initialization
    void Start()
    {
        var postProcBehav = Camera.main.GetComponent<PostProcessingBehaviour>();

        if (postProcBehav != null)
        {
            postProcBehav.profile = this.profile;
        }
    }
	
    void OnDestroy()
    {
        if (_single == this)
        {
            _single = null;
        }
    }
}
