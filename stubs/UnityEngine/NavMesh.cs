// Stand-in for the Unity engine's navigation (NavMeshAgent, NavMesh, NavMeshHit, ObstacleAvoidanceType;
// UnityEngine.AI in later Unity, here in UnityEngine where the scripts look for them). There is no
// baked mesh: all ground is walkable and has no edges, and an agent moves straight toward its
// destination at its speed each frame.
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}

	public sealed class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>Every point is on the mesh: the nearest is the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, distance = 0f, hit = true };
			return true;
		}

		/// <summary>No edge lies between two points: the trace reaches its target.</summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition), hit = false };
			return false;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		Vector3 simulatedPosition;
		bool hasDestination;

		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public bool autoBraking = true;
		public float radius = 0.5f;
		public float height = 2f;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		public Vector3 destination { get; private set; }
		public Vector3 velocity { get; set; }
		public bool isStopped { get; set; }

		public bool isOnNavMesh
		{
			get { return isActiveAndEnabled; }
		}

		/// <summary>Where the agent is; the transform follows it while updatePosition is on.</summary>
		public Vector3 nextPosition
		{
			get { return updatePosition ? transform.position : simulatedPosition; }
			set
			{
				simulatedPosition = value;
				if (updatePosition)
				{
					transform.position = value;
				}
			}
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			destination = target;
			hasDestination = true;
			return true;
		}

		public void Move(Vector3 offset)
		{
			nextPosition = nextPosition + offset;
		}

		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			return NavMesh.Raycast(nextPosition, targetPosition, out hit, NavMesh.AllAreas);
		}

		public void Stop()
		{
			isStopped = true;
		}

		public void Resume()
		{
			isStopped = false;
		}

		void OnEnable()
		{
			simulatedPosition = transform.position;
		}

		void Update()
		{
			if (updatePosition)
			{
				simulatedPosition = transform.position;
			}
			if (!hasDestination || isStopped)
			{
				velocity = Vector3.zero;
				return;
			}
			Vector3 to = destination - simulatedPosition;
			float dist = to.magnitude;
			if (dist <= stoppingDistance || dist < 1E-04f)
			{
				velocity = Vector3.zero;
				return;
			}
			Vector3 dir = to / dist;
			float step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
			velocity = dir * speed;
			nextPosition = simulatedPosition + dir * step;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1E-06f)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
			}
		}
	}
}
