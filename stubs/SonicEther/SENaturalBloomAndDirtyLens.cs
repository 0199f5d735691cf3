// Stand-in for Sonic Ether's Natural Bloom & Dirty Lens (plain camera component: it can be enabled and disabled, it changes no pixels).
using UnityEngine;

public class SENaturalBloomAndDirtyLens : MonoBehaviour
{
}
