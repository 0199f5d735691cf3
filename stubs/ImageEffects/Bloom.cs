// Stand-in for Unity Standard Assets' Bloom image effect (plain camera component: it can be enabled and disabled, it changes no pixels).
using UnityEngine;

public class Bloom : MonoBehaviour
{
}
