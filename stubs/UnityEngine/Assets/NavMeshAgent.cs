// Stand-in for the Unity engine's NavMeshAgent (UnityEngine, before it moved to UnityEngine.AI). There
// is no navigation mesh: the agent keeps its settings and does not move its transform (src only
// sets speed, angular speed and radius).
namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		public NavMeshAgent()
		{
			speed = 3.5f;
			angularSpeed = 120f;
			radius = 0.5f;
		}

		public float speed { get; set; }

		public float angularSpeed { get; set; }

		public float radius { get; set; }
	}
}
