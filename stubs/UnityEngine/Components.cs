// Stand-in for Unity 4's components and coroutine waits that the game uses: nothing is drawn or
// played; each keeps the state that the scripts set. Engine.cs applies gravity to Rigidbody2D.
using System.Collections.Generic;

namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class TextMesh : Component {
        public string text { get; set; }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float angularVelocity;

        public void AddTorque(float torque) {
            // Adds the torque straight to angularVelocity in this stub, while Unity applies it
            // through the body's inertia.
            angularVelocity += torque;
        }
    }

    public class Animator : Behaviour {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1;

        public void SetBool(string name, bool value) {
            parameters[name] = value;
        }

        public bool GetBool(string name) {
            return parameters.TryGetValue(name, out object value) && (bool)value;
        }

        public void SetInteger(string name, int value) {
            parameters[name] = value;
        }

        public int GetInteger(string name) {
            return parameters.TryGetValue(name, out object value) ? (int)value : 0;
        }
    }

    public class AudioSource : Behaviour {
        public bool isPlaying { get; private set; }

        public void Play() {
            // Once Play is called, isPlaying stays true in this stub, while in Unity it turns
            // false when the clip ends.
            isPlaying = true;
        }
    }

    public class Collider2D : Behaviour {
    }

    public class Collision2D {
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame {
    }
}
