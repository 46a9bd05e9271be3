using UnityEngine;

public class BlobShadowController : MonoBehaviour {
    private Transform mTranform;

    // Use this for initialization
    void Start () {
        mTranform = transform;
    }
	
	// Update is called once per frame
	void Update () {
      // Stays a fixed 8.246965 units straight above the parent in world space, whatever the
      // parent's tilt.
      mTranform.position  = mTranform.parent.position+Vector3.up*8.246965f;
      // Faces straight down, with its up axis along the parent's forward so it turns with the
      // car's heading.
      mTranform.rotation = Quaternion.LookRotation(-Vector3.up, mTranform.parent.forward);
    }
}
