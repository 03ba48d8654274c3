using UnityEngine;

// Hands on the trigger that goes with this object: the bag's and the toilets' scripts hide, show
// or rename it.
public class ButtonDoor : MonoBehaviour
{
	public GameObject door;
}
