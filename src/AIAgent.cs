/*
 * Ties this object's Thing to an agent in the shared RVO simulator held statically by AISimulator,
 * so that simulator must exist first. Obstacles register at Start with zero speed. Other agents
 * join or leave when inSimulation is set. While live, each frame eases the Thing's transform
 * toward the simulated position and gives the simulator a preferred velocity toward
 * targetPosition.
 */
using UnityEngine;

public class AIAgent : MonoBehaviour {

    public float radius = 0f;

    public float maxSpeed;

    public Vector3 targetPosition;

    public bool isObstacle = false;

    /// <summary>
    /// -1 means no simulator agent exists yet; addToSimulation and removeFromSimulation test for
    /// it.
    /// </summary>
    private int agentId = -1;
    private bool isLive = false;
    private Thing thing;

    void Start()
    {
        thing = GetComponent<Thing>();

        if (thing)//If the Agent is on a thing then get max speed from Thing
            maxSpeed = thing.shipAttributes.maxSpeed;

        if (isObstacle)
        {
            agentId = AISimulator.sim.AddAgent(transform.position, 0.0f, 0, 0.0f, radius, 0.0f, Vector3.zero);
        }
    }

    void Update()
    {
        if (inSimulation)
        {
            // A zero targetPosition counts as no target, so no new preferred velocity is set.
            if (!isObstacle && targetPosition != new Vector3(0, 0, 0))
            {
                float catchUpRate = 1f;

                if (thing.formation.position != Formation.Position.Wingleader)
                {
                    float dist = Vector3.Distance(targetPosition, thing.ctransform.position);
                    dist = Mathf.Clamp(dist, 0, 10f);
                    // Non-leaders close gaps faster: at distance 5 the rate is 4*5/10+1 = 3, and
                    // from 10 up it is capped at 5.
                    catchUpRate = ScaleRange(dist, 0f, 10f, 1f, 5f);
                }
	
                thing.ctransform.position = Vector3.Lerp(thing.ctransform.position, AISimulator.sim.GetAgentPosition(agentId), Time.deltaTime * catchUpRate);


                Vector3 targetVelocity = new Vector3();
                // Small hulls always request full maxSpeed, while other hulls slow near the target
                // through ClampMagnitude, e.g. 2 units away with maxSpeed 5 gives a velocity of
                // length 2.
                if (thing.hullType == Thing.HullTypes.Small)
                {
                    targetVelocity = (targetPosition - AISimulator.sim.GetAgentPosition(agentId)).normalized * maxSpeed;
                }
                else {
                    targetVelocity = Vector3.ClampMagnitude(targetPosition - AISimulator.sim.GetAgentPosition(agentId), maxSpeed);
                }

                AISimulator.sim.SetAgentPrefVelocity(agentId, targetVelocity);
                
            }
        }
    }

    public bool inSimulation
    {
        set
        {
            // Only a change of state adds or removes the agent, so repeated sets do nothing.
            if (value != isLive)
            {
                if (value)
                {
                    addToSimulation();
                }
                else {
                    removeFromSimulation();
                }
            }
        }
        get {
            return isLive;
        }
    }

    void addToSimulation()
    {
        if (agentId == -1)
        {
            agentId = AISimulator.sim.AddAgent(thing.ctransform.position, radius, Mathf.Abs(maxSpeed));
        }
        else {
            // Passes the existing id back so later calls keep using the same agentId.
            AISimulator.sim.AddAgent(agentId, thing.ctransform.position, radius, Mathf.Abs(maxSpeed));
        }
        isLive = true;
    }

    void removeFromSimulation()
    {
        if (agentId != -1)
        {
            AISimulator.sim.RemoveAgent(agentId);
            isLive = false;
        }
    }

    public static float ScaleRange(float value,
                                float oldA, float oldB,
                                float newA, float newB)
    {
        return ((newB - newA) * (value - oldA)) / (oldB - oldA) + newA;
    }


    public void setPosition(Vector3 pos)
    {
        // Thing is fetched here because this can be called before Start has run.
        if (thing == null)
            thing = GetComponent<Thing>();
        AISimulator.sim.SetAgentPosition(thing.agent.agentId, pos);
    }

    public Vector3 getPosition()
    {
        return AISimulator.sim.GetAgentPosition(agentId);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    public void setSpeed(float speed)
    {
        if (maxSpeed != speed)
        {
            maxSpeed = speed;
        }
    }
}
