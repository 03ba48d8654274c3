using UnityEngine;

public class SmoothCameraWithBumper : MonoBehaviour
{
	public Transform target;
	public bool firstPersonView = false;
	public bool cinematic = false;
	public bool cinematic2 = false;
	public bool canSwitch = true;
	public float distance = 5.0f;
	public float height = 2.0f;
	public float damping = 5.0f;
	public float eyeHeight = 0.7f;
	public float bumperOffset = 0.2f;

	void Update()
	{
		if (canSwitch && Input.GetKeyDown(KeyCode.V)) {
			firstPersonView = !firstPersonView;
		}
	}

	void LateUpdate()
	{
		if (cinematic || cinematic2) {
			// A wider fixed shot of him, for the seated tasks.
			transform.position = target.TransformPoint(new Vector3(0.0f, height * 2.0f, -distance * 2.0f));
			transform.LookAt(target);
		} else if (firstPersonView) {
			transform.position = target.TransformPoint(new Vector3(0.0f, eyeHeight, 0.0f));
			transform.rotation = target.rotation;
		} else {
			Vector3 wanted = target.TransformPoint(new Vector3(0.0f, height, -distance));
			// The bumper: a wall between him and the wanted spot brings the camera in front of it.
			RaycastHit hit;
			Vector3 toCamera = wanted - target.position;
			if (Physics.Raycast(target.position, toCamera, out hit, toCamera.magnitude)) {
				wanted = hit.point - toCamera.normalized * bumperOffset;
			}
			transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
			transform.LookAt(target);
		}
	}
}
