// Stand-ins for the outside scripts on the man and his camera: plain components whose enabled flag
// the scripts set. They look, blur and flash nothing.
using UnityEngine;

public class MouseLook : MonoBehaviour { }
public class Vignetting : MonoBehaviour { }
public class NoiseEffect : MonoBehaviour { }
public class MotionBlur : MonoBehaviour { }

public class vp_MuzzleFlash : MonoBehaviour
{
	public void Shoot() { print("muzzle flash"); }
}
