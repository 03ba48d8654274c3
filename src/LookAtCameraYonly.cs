using UnityEngine;

public class LookAtCameraYonly : MonoBehaviour
{
	void Update()
	{
		// There is no main camera while the house camera is off during a past scene.
		if (Camera.main == null) { return; }
		Vector3 target = Camera.main.transform.position;
		target.y = transform.position.y;
		transform.LookAt(target);
	}
}
