/*
 * Controls a particle shower on the same object and reports where its particles hit. Each
 * collision callback gathers the hit points against the other object and passes their axis-aligned
 * bounding box to OnShowerCollision.
 */
using UnityEngine;

public class TallenorMakeupShowerhead : MonoBehaviour
{
	public bool ShowerIsRunning
	{
		get {
			// IsAlive stays true after ShowerEnd while emitted particles remain, so this reports
			// the shower as running until the last particle dies.
			return this.GetComponent<ParticleSystem>().IsAlive();
		}
	}

	public void ShowerStart()
	{
		this.GetComponent<ParticleSystem>().Play();
	}

	public void ShowerEnd()
	{
		this.GetComponent<ParticleSystem>().Stop();
	}

	public Transform rootTrans;

	void Start()
	{
	}

	void Update()
	{
	}

	public System.Action<Bounds> OnShowerCollision;

	private ParticleCollisionEvent[] mCollisionEvents = new ParticleCollisionEvent[16];

	private void OnParticleCollision(GameObject pOther)
	{
		int localCollisionCount = this.GetComponent<ParticleSystem>().GetSafeCollisionEventSize();

		// The buffer grows to the reported event count and is reused between callbacks instead of
		// being allocated each time.
		if(this.mCollisionEvents.Length < localCollisionCount) {
			this.mCollisionEvents = new ParticleCollisionEvent[localCollisionCount];
		}

		int localGottern = this.GetComponent<ParticleSystem>().GetCollisionEvents(pOther, this.mCollisionEvents);

		Vector3 localCollisionPoint = this.mCollisionEvents[0].intersection;
		Vector3 localMinedPoint = localCollisionPoint;
		Vector3 localMaxedPoint = localCollisionPoint;

		for(int localI = 1; localI < localGottern; localI++) {
			localCollisionPoint = this.mCollisionEvents[localI].intersection;

			if(localCollisionPoint.x < localMinedPoint.x) {
				localMinedPoint.x = localCollisionPoint.x;
			}

			if(localCollisionPoint.y < localMinedPoint.y) {
				localMinedPoint.y = localCollisionPoint.y;
			}

			if(localCollisionPoint.z < localMinedPoint.z) {
				localMinedPoint.z = localCollisionPoint.z;
			}

			if(localCollisionPoint.x > localMaxedPoint.x) {
				localMaxedPoint.x = localCollisionPoint.x;
			}

			if(localCollisionPoint.y > localMaxedPoint.y) {
				localMaxedPoint.y = localCollisionPoint.y;
			}

			if(localCollisionPoint.z > localMaxedPoint.z) {
				localMaxedPoint.z = localCollisionPoint.z;
			}
		}

		Vector3 localCenter = (localMinedPoint + localMaxedPoint) / 2f;
		// Min minus max is negative or zero on each axis, so the absolute values give the extent.
		// Hits at (0,0,0) and (2,1,0) give center (1,0.5,0) and size (2,1,0), and a single hit
		// gives zero size.
		Vector3 localSize = localMinedPoint - localMaxedPoint;
		localSize.x = Mathf.Abs(localSize.x);
		localSize.y = Mathf.Abs(localSize.y);
		localSize.z = Mathf.Abs(localSize.z);

		Bounds localCollision = new Bounds(localCenter, localSize);

		if(this.OnShowerCollision != null) {
			this.OnShowerCollision(localCollision);
		}
	}
}
