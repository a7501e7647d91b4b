/*
 * Wraps a Transform. Its constructors either create a new GameObject for it, adopt an existing
 * Transform, or create one at a given local position. A whole-model change copies the other
 * model's position and rotation onto this transform and then destroys the other model's
 * GameObject.
 */
using UnityEngine;

public class TransformComponentModel : IComponentModel<TransformComponentModel>
{
    private Transform transform;
    public BindableValue<TransformStruct> transStruct;
    public BindableValue<Transform> parent;
    public BindableValue<Transform> child;

    public TransformComponentModel()
    {
        init();
    }

    public TransformComponentModel(Transform transform)
    {
        // mStub is still null during construction, so init always creates a new GameObject; that
        // object is destroyed here before the given Transform is adopted.
        init();
        GameObject.DestroyImmediate(this.transform.gameObject);
        this.transform = transform;
    }

    public TransformComponentModel(float x, float y, float z)
    {
        init();
        this.transform.localPosition = new Vector3(x, y, z);
    }

    public TransformComponentModel(Vector3 position)
    {
        init();
        this.transform.localPosition = position;
    }

    void init()
    {
        if (mStub != null)
        {
            transform = mStub.transform;
        }
        else
        {
            transform = new GameObject().transform;
        }

        transStruct = new BindableValue<TransformStruct>(null);
        transStruct.OnValueChanged += OnTransformStructChanged;
    }

    public override void OnValueChanged(TransformComponentModel oldValue, TransformComponentModel newValue)
    {
        LogUtils.d("xkq debug unity TransformComponentModel OnValueChanged");
        // The source's world position and angles are written as local values, and its GameObject
        // is then destroyed, so newValue's transform cannot be used afterwards.
        transform.localPosition = newValue.transform.position;
        transform.localEulerAngles = newValue.transform.eulerAngles;
        GameObject.DestroyImmediate(newValue.transform.gameObject);
    }

    private void OnTransformStructChanged(TransformStruct oldValue, TransformStruct newValue)
    {
        LogUtils.d("xkq debug unity TransformComponentModel OnLocalPositionChanged");
    }
}
