// Stand-in for the Unity engine: animation, navigation, sound, lights, particles and cameras.
// They keep the state the scripts set, and the navigation agent moves its object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        Dictionary<AvatarIKGoal, (float weight, Vector3 position)> ik = new Dictionary<AvatarIKGoal, (float, Vector3)>();
        int state = StringToHash("Base Layer.Idle");

        /// <summary>FNV-1a over the characters: the same name always gives the same id.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0;
        public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value, dampTime, deltaTime);

        /// <summary>Moves the value toward the target, covering deltaTime / dampTime of the gap.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            floats[id] = dampTime <= 0 ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
        }

        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        public int GetInteger(string name) => (int)GetFloat(name);
        /// <summary>
        /// Integers share the float table, so SetInteger and GetFloat on one name see the same
        /// value, unlike Unity, which keeps parameter types apart.
        /// </summary>
        public void SetInteger(string name, int value) => SetFloat(name, value);

        /// <summary>A trigger stays set until read with GetTrigger; no state machine consumes it.</summary>
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => bools[id] = true;
        public bool GetTrigger(string name) => GetBool(name);

        /// <summary>Makes the named state the current one (a full path such as "Base Layer.Run").</summary>
        public void Play(string stateName) => state = StringToHash(stateName);
        /// <summary>
        /// The layer index is ignored and every layer reports the one state set by Play, unlike
        /// Unity, which keeps a state per layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = state };

        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
        /// <summary>
        /// A layer never given a weight reads 0, even the base layer, which Unity always weighs at
        /// 1.
        /// </summary>
        public float GetLayerWeight(int layerIndex) => layerWeights.TryGetValue(layerIndex, out float w) ? w : 0;

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) =>
            ik[goal] = (value, ik.TryGetValue(goal, out var g) ? g.position : Vector3.zero);
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) =>
            ik[goal] = (ik.TryGetValue(goal, out var g) ? g.weight : 0, goalPosition);
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ik.TryGetValue(goal, out var g) ? g.position : Vector3.zero;

        internal override void CopyState()
        {
            floats = new Dictionary<int, float>(floats);
            bools = new Dictionary<int, bool>(bools);
            layerWeights = new Dictionary<int, float>(layerWeights);
            ik = new Dictionary<AvatarIKGoal, (float, Vector3)>(ik);
        }
    }

    /// <summary>Walks a straight line to its destination; no navigation mesh is needed.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath, stopped;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }

        public Vector3 destination
        {
            get => hasPath ? target : transform.position;
            set { target = value; hasPath = true; }
        }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0;

        public Vector3 desiredVelocity =>
            !hasPath || stopped || remainingDistance <= stoppingDistance ? Vector3.zero : (target - transform.position).normalized * speed;

        public void Stop() => stopped = true;
        public void Resume() => stopped = false;

        internal void Move(float dt)
        {
            Vector3 v = desiredVelocity;
            if (!enabled || v == Vector3.zero) return;
            // The agent reaches full speed at once and faces its heading within one frame, unlike
            // Unity, which applies acceleration and angular speed.
            float step = Mathf.Clamp(speed * dt, 0, remainingDistance);
            transform.position += v.normalized * step;
            Vector3 flat = new Vector3(v.x, 0, v.z);
            if (flat != Vector3.zero) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public bool isPlaying { get; private set; }

        /// <summary>How many times Play was called.</summary>
        public int playCount { get; private set; }

        /// <summary>
        /// No sound plays, and isPlaying stays true until Stop, unlike Unity, where it turns false
        /// when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component { }

    public class Light : Behaviour { }

    public class Animation : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float fieldOfView { get; set; } = 60;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>A ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float x = (position.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height;
            float y = (position.y / Screen.height * 2 - 1) * h;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }
}
