// Stand-in for UnityEngine.NavMeshAgent, NavMesh, NavMeshHit and NavMeshPath (Unity 4 engine):
// there is no baked mesh, so every path is the straight line to the destination, on flat ground
// (an agent keeps its height).
using System;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		float _speed = 3.5f;
		float _angularSpeed = 120f;
		float _stoppingDistance;
		float _baseOffset;
		Vector3 destination;
		bool moving;

		public float speed { get { return _speed; } set { _speed = value; } }
		public float angularSpeed { get { return _angularSpeed; } set { _angularSpeed = value; } }
		public float stoppingDistance { get { return _stoppingDistance; } set { _stoppingDistance = value; } }
		public float baseOffset { get { return _baseOffset; } set { _baseOffset = value; } }

		// As in Unity 4, a new destination also resumes an agent that was stopped.
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			moving = true;
			return true;
		}

		public void Stop() { moving = false; }

		// Each frame: step straight towards the destination over the ground, keeping its height as
		// an agent on a flat mesh does, turning to face the way it goes.
		void Update()
		{
			if (!moving) return;
			Vector3 to = destination - transform.position;
			to.y = 0f;
			float distance = to.magnitude;
			if (distance <= Math.Max(_stoppingDistance, 1e-3f))
			{
				moving = false;
				return;
			}
			float step = Math.Min(_speed * Time.deltaTime, distance - _stoppingDistance);
			if (step > 0f)
				transform.position += to / distance * step;
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (flat.sqrMagnitude > 1e-8f)
			{
				Quaternion from = transform.rotation, goal = Quaternion.LookRotation(flat);
				float angle = (float)(2.0 * Math.Acos(Math.Min(1.0, Math.Abs(Quaternion.Dot(from, goal)))) * Mathf.Rad2Deg);
				float turn = _angularSpeed * Time.deltaTime;
				transform.rotation = angle <= turn ? goal : Quaternion.Slerp(from, goal, turn / angle);
			}
		}
	}

	public struct NavMeshHit
	{
		Vector3 _position;

		public Vector3 position { get { return _position; } internal set { _position = value; } }
	}

	public class NavMeshPath
	{
		Vector3[] _corners = new Vector3[0];

		public Vector3[] corners { get { return _corners; } internal set { _corners = value; } }
	}

	public static class NavMesh
	{
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { sourcePosition, targetPosition };
			return true;
		}

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			return true;
		}
	}
}
