// Stand-in for the Invector character controller: only the health values the game reads, and
// grounding on the flat ground at y 0.
using UnityEngine;

namespace Invector.vCharacterController
{
    public class vThirdPersonController : MonoBehaviour
    {
        public float currentHealth;
        public bool isGrounded => transform.position.y <= 0f;
    }
}

namespace Invector.vCharacterController.AI
{
    public class v_AIController : MonoBehaviour
    {
        public float currentHealth, maxHealth;
    }
}

namespace Invector.vMelee
{
    public class vMeleeManager : MonoBehaviour { }
}
