/*
 * A MonoBehaviour whose Awake and Update hooks are both empty.
 */
using UnityEngine;


public class FCGame : MonoBehaviour
{
    /*************************************************************************/

    void Awake()
    {

    }

    /*************************************************************************/

    void Update()
    {

    }
}
