/// <summary>
/// Places the object at Origin plus a random offset, with each axis drawn separately between
/// MinOffset and MaxOffset, in parent-local space whenever Reposition is called.
/// </summary>
public class Scatterer : UnityEngine.MonoBehaviour {
	public UnityEngine.Vector3 Origin = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 MinOffset = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 MaxOffset = UnityEngine.Vector3.zero;

	public void Reposition() {
		base.transform.localPosition = Origin + new UnityEngine.Vector3 (UnityEngine.Random.Range (MinOffset.x, MaxOffset.x), UnityEngine.Random.Range (MinOffset.y, MaxOffset.y), UnityEngine.Random.Range (MinOffset.z, MaxOffset.z));
	}
}
