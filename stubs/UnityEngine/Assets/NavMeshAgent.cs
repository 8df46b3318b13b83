// Stand-in for the Unity engine's NavMeshAgent (UnityEngine, before it moved to UnityEngine.AI). There
// is no navigation mesh: the agent keeps its settings and destination, and does not move its
// transform (src only sets speed, angular speed and radius).
namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		private Vector3 mDestination;
		private bool mHasPath;

		public NavMeshAgent()
		{
			speed = 3.5f;
			angularSpeed = 120f;
			radius = 0.5f;
		}

		public float speed { get; set; }

		public float angularSpeed { get; set; }

		public float radius { get; set; }

		public float stoppingDistance { get; set; }

		public bool isStopped { get; set; }

		public bool hasPath
		{
			get { return mHasPath; }
		}

		public Vector3 destination
		{
			get { return mDestination; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 target)
		{
			mDestination = target;
			mHasPath = true;
			return true;
		}

		/// <summary>Straight-line distance from the transform to the destination.</summary>
		public float remainingDistance
		{
			get { return mHasPath ? Vector3.Distance(transform.position, mDestination) : 0f; }
		}

		public void Stop()
		{
			isStopped = true;
		}

		public void Resume()
		{
			isStopped = false;
		}

		public void ResetPath()
		{
			mHasPath = false;
		}
	}
}
