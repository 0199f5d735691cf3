/*
 * Instantiates copies of m_misslePrefab at this transform in bursts, spacing shots by
 * m_firingPause and restarting after burstPause.
 */
using UnityEngine;

public class MissleLauncher : MonoBehaviour
{
	
	public GameObject m_misslePrefab;
	public int burst;
	public float burstPause ;
	private int burstCounter;
	public float m_firingPause = 0.0f;
	public float m_lastShot = 0.0f;
	public bool m_autoFire = true;

	// Use this for initialization
	void Start () 
	{
        m_autoFire = true;

	}
	
	// Update is called once per frame
	void Update () {

		if( Time.time - m_lastShot > m_firingPause ){
				// The counter runs from 0 through burst, so each burst fires burst + 1 shots, e.g.
				// 4 for burst 3.
				if(burstCounter < burst +1){
					m_lastShot = Time.time;
					Instantiate( m_misslePrefab, transform.position, transform.rotation );
					burstCounter++;
				}

				if(burstCounter >= burst && Time.time - m_lastShot > burstPause){
					burstCounter = 0;
				}
				
			
		}
	}
	
	void OnEnable() {
		// This backdates the last shot so the first shot comes one fixed step after enabling.
		m_lastShot = Time.time - m_firingPause + Time.fixedDeltaTime;
	}
}
