// Stand-in for the Niobium Studios daily rewards asset: the timed reward singleton. Nothing is
// claimable unless the host sets canClaim.
using UnityEngine;

namespace com.niobiumstudios.dailyrewards
{
    /// <summary>The timed reward clock; instance is the one in the scene, made if there is none.</summary>
    public class TimedRewards : MonoBehaviour
    {
        private static TimedRewards current;

        public bool canClaim;

        public static TimedRewards instance
        {
            get
            {
                if (current == null)
                {
                    current = FindObjectOfType<TimedRewards>();
                }
                if (current == null)
                {
                    GameObject go = new GameObject("TimedRewards");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<TimedRewards>();
                }
                return current;
            }
        }
    }
}
