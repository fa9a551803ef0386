// Stand-in for Unity's 2D physics: data plus one plain rule (a Rigidbody2D moves by its velocity each fixed step); no solver.

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public bool simulated = true;
		public Vector2 centerOfMass;
		[SerializeField]
		float m_Mass = 1f;

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = Mathf.Max(value, 0.0001f); }
		}

		public Vector2 worldCenterOfMass
		{
			get { return transform.TransformPoint(centerOfMass); }
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			// Velocity changes at once here; Unity applies the force during the next physics step,
			// so the change is seen only after that step.
			velocity += force / m_Mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
		{
			angularVelocity += torque / m_Mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
		}

		public Vector2 GetPointVelocity(Vector2 point)
		{
			Vector2 r = point - worldCenterOfMass;
			float w = angularVelocity * Mathf.Deg2Rad;
			return velocity + new Vector2(-w * r.y, w * r.x);
		}

		protected internal override void OnEngineFixedStep(float dt)
		{
			// No gravity or drag acts here, while Unity's Rigidbody2D also applies gravityScale
			// and drag each step.
			if (isKinematic || !simulated)
				return;
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0f)
				transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
		}
	}

	public sealed class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
		public float bounciness;

		public PhysicsMaterial2D(string name)
		{
			this.name = name;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		// The world axis-aligned box of the shape.
		public Bounds bounds
		{
			get { return Renderer.WorldBounds(transform, offset, size); }
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public sealed class PolygonCollider2D : Collider2D
	{
	}

	// Made by the host when it delivers OnCollisionEnter2D and the like.
	public class Collision2D
	{
		GameObject m_GameObject;

		public Collider2D collider { get; set; }
		public Rigidbody2D rigidbody { get; set; }
		public Vector2 relativeVelocity { get; set; }

		public GameObject gameObject
		{
			get { return m_GameObject != null ? m_GameObject : collider != null ? collider.gameObject : rigidbody != null ? rigidbody.gameObject : null; }
			set { m_GameObject = value; }
		}

		public Transform transform
		{
			get { return gameObject != null ? gameObject.transform : null; }
		}
	}

	public struct JointMotor2D
	{
		public float motorSpeed { get; set; }
		public float maxMotorTorque { get; set; }
	}

	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	// Nothing breaks by itself: breakForce and breakTorque are data, reaction force and torque stay zero.
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public float breakForce = float.PositiveInfinity;
		public float breakTorque = float.PositiveInfinity;

		public Vector2 reactionForce
		{
			get { return Vector2.zero; }
		}

		public float reactionTorque
		{
			get { return 0f; }
		}
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
		public bool useMotor;
		public bool useLimits;
		public JointAngleLimits2D limits;
	}

	public sealed class WheelJoint2D : AnchoredJoint2D
	{
		public bool useMotor;
		public JointMotor2D motor;
	}

	public sealed class FixedJoint2D : AnchoredJoint2D
	{
		public float dampingRatio;
		public float frequency;
	}

	public sealed class SpringJoint2D : AnchoredJoint2D
	{
		public float distance = 1f;
		public float dampingRatio;
		public float frequency = 1f;
		public bool autoConfigureDistance = true;
	}

	public static class Physics2D
	{
		// No solver: there is nothing for an ignored pair to skip.
		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
		}
	}
}
