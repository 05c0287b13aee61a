// Plain stand-in for Unity's 2D physics types. Bodies hold state and simulate nothing: the host
// delivers contacts (OnTriggerEnter2D / OnCollisionEnter2D) itself.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public float drag;

        // An impulse changes the velocity at once (unit mass); a force would act over time.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; }
    }

    // Keeps the animation parameters that the game sets; nothing is played.
    public class Animator : Component
    {
        public float speed = 1;
        readonly System.Collections.Generic.Dictionary<string, bool> parameters = new System.Collections.Generic.Dictionary<string, bool>();

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }
}
