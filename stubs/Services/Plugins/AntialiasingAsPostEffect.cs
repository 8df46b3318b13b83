// Stand-in for the Standard Assets anti-aliasing image effect on a camera. There is no renderer; the
// component is only switched on and off (enabled).
using UnityEngine;

public class AntialiasingAsPostEffect : MonoBehaviour
{
}
