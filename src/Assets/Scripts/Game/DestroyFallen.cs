using UnityEngine;

public class DestroyFallen : GameBaseBehaviour {
	
	public float MinHeight;

	// Update is called once per frame
	void Update () {
	    if(CachedTransform.position.y < MinHeight)
            Destroy(gameObject);
	}
}
