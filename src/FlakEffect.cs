/*
 * Drives a flak turret as one reused particle object instead of spawned bullets, using the Aimer
 * and Limiter found on the parent. Update starts a firing cycle once the aimer has aimed at a
 * target and m_firingPause has passed since m_lastShot. FiringSequence plays particles for the
 * first part of each cycle, and Fire moves the flak object to the next exit point and aligns it
 * with the gun.
 */
using UnityEngine;
using PathologicalGames;

public class FlakEffect : MonoBehaviour
{
	public bool firing;

	public float fireTime;
	public float lineDrawSpeed = 60f;
	
	public Vector3 currentPosition;
	
	private LineRenderer lr;
	
	private float counter;
	
	private float dist;
	
	public int layerToHit;
	
	private int hitLayer;
	
	
	public float sdamage;
	public float hdamage;
	
	public GameObject flakFire;
	
	public GameObject muzzleFlash;
	
	private Core core;
	
	//From Aimer

    public GameObject m_bulletPrefab;
	
    public float m_firingCone = 0.0f;
    public float m_firingPause = 0.5f;

    public bool m_autoFire = true;
    public bool m_enableGravity = false;
    public float m_bulletLifetime = 2.5f;

    public Animation m_firingAnimation;
    public string m_firingMessage = string.Empty;
    public bool m_checkForObstacles = false;
	
 	[System.Serializable]
    public class ExitPoint
    {
        public Animation firingAnimation = null;

        public Vector3 firingOffset = Vector3.zero;
		internal Vector3 calculatedStartPos = Vector3.zero;
		
    }

    private Vector3 startPos = Vector3.zero;
    public float m_lastShot = 0.0f;
    private Aimer m_aimer = null;
    private Limiter m_limiter = null;
    private Transform m_shotTransform = null;
    private int m_fireIndex = 0;
	
    public ExitPoint[] m_exitPoints;
	
	private int burstCounter;
	
	private float damageTime;
	
	public int burst = 30;
	public float burstPause = 1.0f;

	
	void Start ()
	{
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();

		muzzleFlash = transform.FindChild("Body/Barrel/MuzzleFlash").gameObject;
		muzzleFlash.SetActive(false);
		
		// Sets the bit for layerToHit, so layer 8 gives 256.
		hitLayer = 1 << layerToHit;
		
		fireTime = Time.time;
		m_lastShot = 0.0f;
		m_aimer = transform.parent.GetComponent<Aimer>();
		m_limiter = transform.parent.GetComponent<Limiter>();
		
        if (m_aimer)
        {
            m_shotTransform = m_aimer.m_gunObject.transform;

            m_enableGravity = (m_aimer.m_projectileType == Aimer.ProjectilePredictionType.Parabolic);
        }

        m_fireIndex = 0;

        foreach (ExitPoint p in m_exitPoints) {
            p.calculatedStartPos = p.firingOffset;
        }
		
		//Instantiate flak to avoid flicker
		flakFire = Instantiate(m_bulletPrefab) as GameObject;
		// The flak object is created once here and moved to each shot's start point, not spawned
		// per shot.
		flakFire.particleSystem.Stop();

	}
	
	// Update is called once per frame
	void Update ()
	{	
		if(m_autoFire && m_aimer && m_aimer.m_targetObject && m_aimer.m_hasAimed)
        {
			if (m_limiter)
			{
				if (!m_limiter.ViableTarget(m_aimer.m_targetClosestPoint()))
			{
				
				
				return;
			}
			
            	// This alignment test sits inside the Limiter branch, so without a Limiter only
            	// m_hasAimed gates firing.
            	if (Vector3.Dot(m_aimer.AimDirection, m_shotTransform.forward) < 0.995f)
			{
				return;
			}
			}
            
			if ((Time.time - m_lastShot) > m_firingPause)
			{
				FiringSequence();
			}
		}
		else
		{
			// Losing the target or turning off auto-fire stops the particles and hides the flash
			// at once.
			flakFire.particleSystem.Stop();
			muzzleFlash.SetActive(false);
		}
	}
	
	void OnEnable()
	{
		// Treats the pause as nearly over so firing can start one fixed step after enabling. With
		// a pause of 0.5 and fixedDeltaTime 0.02 at time 10, this sets 9.52 and shots may begin
		// after 10.02.
		m_lastShot = Time.time - m_firingPause +  Time.fixedDeltaTime;
	}
	
	void FiringSequence()
	{
		float localTime = Time.time - fireTime;
		
		if (m_autoFire)
		{
			
			// localTime counts from the start of the current cycle, and particles play for its
			// first m_bulletLifetime seconds.
			if (localTime < m_bulletLifetime)
		{
			flakFire.particleSystem.Play();
			
			Fire();
		}
		// Integer Random.Range excludes its maximum, so the cycle ends after m_firingPause plus 1
		// or 2 seconds. With the default 0.5 that is 1.5 or 2.5 s, after which fireTime resets and
		// a new cycle begins.
		if (localTime > m_firingPause + Random.Range(1, 3))
		{
			muzzleFlash.SetActive(false);
			flakFire.particleSystem.Stop();
			
			fireTime = Time.time;
		}
		}
		else
		{
			muzzleFlash.SetActive(false);
			flakFire.particleSystem.Stop();
			
			fireTime = Time.time;
		}
		
	}
	
	void Fire()
    {
		// m_shotTransform is set only when an Aimer was present at Start.
		if (!m_shotTransform)
		{
			muzzleFlash.SetActive(false);
			flakFire.particleSystem.Stop();
			return;
		}
		
		float distance = (m_aimer.m_targetObject.transform.position - m_shotTransform.position).magnitude;
				
        Vector3 target = m_shotTransform.forward * distance + m_shotTransform.position;
		
        RaycastHit hit;

		if (m_checkForObstacles && Physics.Linecast(m_shotTransform.position, target, out hit) &&
			!hit.collider.transform.IsChildOf(m_aimer.m_targetObject.transform))
        {
			muzzleFlash.SetActive(false);
			flakFire.particleSystem.Stop();
			return;
        }
		
        Quaternion startRotation = m_shotTransform.rotation;

        startPos = m_shotTransform.position;

        if (m_exitPoints.Length > 0)
        {
            ExitPoint exit = m_exitPoints[m_fireIndex];
            Vector3 auxStart = exit.calculatedStartPos;
			
			
			// Only the x and y of the exit offset are kept, and z is fixed at 0.03 in the gun's
			// local space.
			auxStart.z = 0.03f;
			
			
            startPos = m_shotTransform.TransformPoint(auxStart);

            if (exit.firingAnimation)
            {
                exit.firingAnimation.Play();
            }

            // Steps through the exit points in turn, so three of them give 0, 1, 2, 0.
            m_fireIndex = ((m_fireIndex + 1) % m_exitPoints.Length);
        }
        flakFire.transform.position = startPos;
        flakFire.transform.rotation = startRotation;

        if (m_firingAnimation)
        {
            m_firingAnimation.Play();
        }

        if (m_firingMessage != string.Empty)
        {
            // DontRequireReceiver means no error is raised when no component handles the message.
            SendMessage(m_firingMessage, SendMessageOptions.DontRequireReceiver);
        }
		
    }
}
