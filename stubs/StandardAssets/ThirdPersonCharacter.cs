// Stand-in for Unity's Standard Assets third-person character: it only tells whether the character
// stands on something, checked each fixed step with a short ray down from just above its feet that
// passes over the character's own colliders.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public bool m_IsGrounded;
        public float m_GroundCheckDistance = 0.6f;

        void FixedUpdate()
        {
            m_IsGrounded = Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out _, m_GroundCheckDistance, transform);
        }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Stand-in so that the namespace exists; the scripts call nothing in it.</summary>
    public static class CrossPlatformInputManager { }
}
