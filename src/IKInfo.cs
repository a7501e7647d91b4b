/*
 * Eases the IK weight for one avatar goal each frame. The weight climbs toward 1 while the bone is
 * within length of the target and falls toward 0 otherwise, at speed per second.
 */
using UnityEngine;
[System.Serializable]
public class IkInfo
{
    public string animName;
    public AvatarIKGoal avatarIK;
    public Transform ikTarget;
    [HideInInspector]
    public Transform ikBone;
    public float length = 0.01f;
    public float speed = 1f;
    public bool ApplyRotate = false;

    [HideInInspector]
    public float weight;
    /// <summary>
    /// Update does nothing until both transforms are assigned.
    /// </summary>
    public bool isValid
    {
        get
        {
            return ikTarget != null && ikBone != null;
        }
    }

    public void Update()
    {
        if (!isValid)
        {
            return;
        }
        var dis = Vector3.Distance(ikTarget.position, ikBone.position);
        if (dis < length)
        {
            if (weight < 1)
            {
                // With speed 1 and a 0.02 s frame, weight gains 0.02 per frame. Starting from 0.99
                // it can reach 1.01, and the next frame clamps it to 1; the falling branch below
                // mirrors this around 0.
                weight += Time.deltaTime * speed;
            }else {
                weight = 1;
            }
        }
        else
        {
            if (weight > 0)
            {
                weight -= Time.deltaTime * speed;
            }else
            {
                weight = 0;
            }
        }
    }
}
