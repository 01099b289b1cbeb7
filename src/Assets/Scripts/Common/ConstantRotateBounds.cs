using UnityEngine;

public class ConstantRotateBounds : GameBaseBehaviour {

    public float Speed;
    public Vector3 Axis = Vector3.up;

    // Update is called once per frame
    void Update()
    {
        CachedTransform.RotateAround(collider.bounds.center, Axis, Speed * Time.deltaTime);
    }
}
