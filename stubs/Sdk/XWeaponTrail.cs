// Stand-in for the XftWeapon weapon-trail effect: no drawing, only whether the trail is on.
namespace XftWeapon
{
    /// <summary>A weapon's swing trail.</summary>
    public class XWeaponTrail : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private bool activated;

        /// <summary>Turns the trail on.</summary>
        public void Activate()
        {
            activated = true;
        }

        /// <summary>Turns the trail off.</summary>
        public void Deactivate()
        {
            activated = false;
        }
    }
}
