using UnityEngine;

public class ConstantRotate : GameBaseBehaviour {

	public float Speed;
    public Vector3 Axis = Vector3.up;

	// Update is called once per frame
	void Update () {
        CachedTransform.rotation *= Quaternion.AngleAxis(Speed * Time.deltaTime, Axis);
	}
}
