/*
 * Runs a crowd of agents through fixed time steps, keeping them in one list that every lookup,
 * setter and removal scans by id. Agents added without full settings copy them from defaultAgent,
 * which only the parameterised constructor or SetAgentDefaults creates. Each Tick first applies
 * queued removals, then rebuilds the KDTree, lets every agent find neighbours and pick a new
 * velocity, and only then moves every agent. Getters for an unknown id return zero values instead
 * of failing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RVOSimulator
{
    public struct Plane
    {
        public Vector3 point;
        public Vector3 normal;
    }
    
    /// <summary>
    /// int.MaxValue, returned by the AddAgent overloads that copy defaults when defaultAgent is
    /// still null.
    /// </summary>
    private const int RVO_ERROR = int.MaxValue;
    
    public KDTree kdTree;
    
    public Agent defaultAgent;
    public List<Agent> agents;
    public float globalTime;
    public float timeStep;
    
    /// <summary>
    /// Ids queued by RemoveAgent; an agent stays in agents, and visible to the getters, until the
    /// next Tick clears this queue.
    /// </summary>
    public List<int> removalPending = new List<int>();
    
    /// <summary>
    /// Advanced only by the overloads that assign ids themselves. The explicit-id overload leaves
    /// it alone, so an id passed there may equal one handed out later, and lookups then hit
    /// whichever matching agent comes first in the list.
    /// </summary>
    private int idCounter;
    
    /// <summary>
    /// Leaves defaultAgent null and timeStep at 0, so the default-copying AddAgent overloads return
    /// RVO_ERROR until SetAgentDefaults runs.
    /// </summary>
    public RVOSimulator()
    {
        kdTree = new KDTree(this);
        agents = new List<Agent>();
    }

    public RVOSimulator(
        float timeStep, float neighborDist, int maxNeighbors, float timeHorizon,
        float radius, float maxSpeed, Vector3 velocity)
    {
        kdTree = new KDTree(this);
        agents = new List<Agent>();
        removalPending = new List<int>();
        this.timeStep = timeStep;
        
        defaultAgent = new Agent(this);
        defaultAgent.maxNeighbors = maxNeighbors;
        defaultAgent.maxSpeed = maxSpeed;
        defaultAgent.neighborDist = neighborDist;
        defaultAgent.radius = radius;
        defaultAgent.timeHorizon = timeHorizon;
        defaultAgent.velocity = velocity;
    }

    /// <summary>
    /// Takes radius and maxSpeed from the arguments and maxNeighbors, neighborDist, timeHorizon and
    /// starting velocity from defaultAgent.
    /// </summary>
    public int AddAgent(Vector3 position, float radius, float maxSpeed)
    {
        if (defaultAgent == null)
        {
            return RVO_ERROR;
        }
        var agent = new Agent(this);
        agent.position = position;
        agent.maxNeighbors = defaultAgent.maxNeighbors;
        agent.maxSpeed = maxSpeed;
        agent.neighborDist = defaultAgent.neighborDist;
        agent.radius = radius;
        agent.timeHorizon = defaultAgent.timeHorizon;
        agent.velocity = defaultAgent.velocity;
        agent.id = idCounter++;
        agents.Add(agent);
        return agent.id;
    }

    /// <summary>
    /// Uses the caller's id as given, with no check against ids already in agents.
    /// </summary>
    public int AddAgent(int id, Vector3 position, float radius, float maxSpeed)
    {
        if (defaultAgent == null)
        {
            return RVO_ERROR;
        }
        var agent = new Agent(this);
        agent.position = position;
        agent.maxNeighbors = defaultAgent.maxNeighbors;
        agent.maxSpeed = maxSpeed;
        agent.neighborDist = defaultAgent.neighborDist;
        agent.radius = radius;
        agent.timeHorizon = defaultAgent.timeHorizon;
        agent.velocity = defaultAgent.velocity;
        agent.id = id;
        agents.Add(agent);
        return agent.id;
    }

    /// <summary>
    /// Takes every setting from the arguments, so unlike the other overloads it works without
    /// defaultAgent.
    /// </summary>
    public int AddAgent(Vector3 position, float neighborDist, int maxNeighbors, float timeHorizon, float radius, float maxSpeed, Vector3 velocity)
    {
        var agent = new Agent(this);
        agent.position = position;
        agent.maxNeighbors = maxNeighbors;
        agent.maxSpeed = maxSpeed;
        agent.neighborDist = neighborDist;
        agent.radius = radius;
        agent.timeHorizon = timeHorizon;
        agent.velocity = velocity;
        agent.id = idCounter++;
        agents.Add(agent);
        return agent.id;
    }
    
    /// <summary>
    /// Removals come first so removed agents neither enter the tree nor appear as neighbours. The
    /// tree is rebuilt from current positions, so positions set between ticks take effect here.
    /// </summary>
    public void Tick()
    {
        this.ProcessAgentRemovalQueue();
        
        this.kdTree.BuildAgentTree();

        // All neighbour searches and velocity choices finish before any agent moves in the next
        // loop, so every agent decides from the same snapshot of positions.
        for (var i = 0; i < agents.Count; ++i)
        {
            agents[i].ComputeNeighbors();
            agents[i].ComputeNewVelocity();
        }

        for (var i = 0; i < agents.Count; ++i)
        {
            agents[i].Tick();
        }

        // Simulated time grows by the configured step per call, whatever real time has passed.
        globalTime += timeStep;
    }

    /// <summary>
    /// neighborNo is not range-checked here; an unknown agentNo returns 0, which is also a valid
    /// id.
    /// </summary>
    public int GetAgentAgentNeighbor(int agentNo, int neighborNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].agentNeighbors[neighborNo].agent.id;
            }
        }
        // Like the other getters, a missing agent gives a zero result that cannot be told apart
        // from a real zero.
        return 0;
    }
    public int GetAgentMaxNeighbors(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].maxNeighbors;
            }
        }
        return 0;
    }
    public float GetAgentMaxSpeed(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].maxSpeed;
            }
        }
        return 0;
    }
    public float GetAgentNeighborDist(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].neighborDist;
            }
        }
        return 0;
    }
    public int GetAgentNumAgentNeighbors(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].agentNeighbors.Count;
            }
        }
        return 0;
    }
    public int GetAgentNumORCAPlanes(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].orcaPlanes.Count;
            }
        }
        return 0;
    }
    /// <summary>
    /// An unknown id returns a Plane whose point and normal are both zero vectors.
    /// </summary>
    public Plane GetAgentOrcaPlane(int agentNo, int planNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].orcaPlanes[planNo];
            }
        }
        return new Plane();
    }
    
    public Vector3 GetAgentPosition(int agentNo)
    {
        for (var i = 0; i < agents.Count; ++i)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].position;
            }
        }
        return Vector3.zero;
    }
    public Vector3 GetAgentPrefVelocity(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].prefVelocity;
            }
        }
        return Vector3.zero;
    }
    public float GetAgentRadius(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].radius;
            }
        }
        return 0f;
    }
    public float GetAgentTimeHorizon(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].timeHorizon;
            }
        }
        return 0;
    }
    public Vector3 GetAgentVelocity(int agentNo)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                return agents[i].velocity;
            }
        }
        return Vector3.zero;
    }
    public float GetGlobalTime()
    {
        return globalTime;
    }
    public int GetNumAgents()
    {
        return agents.Count;
    }
    public float GetTimeStep()
    {
        return timeStep;
    }
    
    /// <summary>
    /// Only queues the id; the agent stays active until the next Tick.
    /// </summary>
    public void RemoveAgent(int agentNo)
    {
        removalPending.Add(agentNo);
    }
    
    /// <summary>
    /// Each queued id removes at most the first agent carrying it. Ids not present are ignored; a
    /// queue of [3, 3] with two agents of id 3 removes both, with one such agent the second entry
    /// does nothing.
    /// </summary>
    private void ProcessAgentRemovalQueue()
    {
        for(int i = 0; i < removalPending.Count; ++i)
        {
            for(int k = 0; k < agents.Count; ++k)
            {
                if (agents[k].id == removalPending[i])
                {
                    agents.RemoveAt(k);
                    break;
                }
            }
        }
        
        removalPending.Clear();
    }
    
    /// <summary>
    /// Creates defaultAgent if needed. Changes reach only agents added afterwards, since existing
    /// agents hold their own copies of each value.
    /// </summary>
    public void SetAgentDefaults(float neighborDist, int maxNeighbors, float timeHorizon, float radius, float maxSpeed, Vector3 velocity)
    {
        if (defaultAgent == null)
        {
            defaultAgent = new Agent(this);
        }
        defaultAgent.maxNeighbors = maxNeighbors;
        defaultAgent.maxSpeed = maxSpeed;
        defaultAgent.neighborDist = neighborDist;
        defaultAgent.radius = radius;
        defaultAgent.timeHorizon = timeHorizon;
        defaultAgent.velocity = velocity;
    }
    /// <summary>
    /// This and the setters below change only the first agent with the id and silently ignore
    /// unknown ids.
    /// </summary>
    public void SetAgentMaxNeighbors(int agentNo, int maxNeighbors)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].maxNeighbors = maxNeighbors;
                break;
            }
        }
    }
    public void SetAgentMaxSpeed(int agentNo, float maxSpeed)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].maxSpeed = maxSpeed;
                break;
            }
        }
    }
    public void SetAgentNeighborDist(int agentNo, float neighborDist)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].neighborDist = neighborDist;
                break;
            }
        }
    }
    /// <summary>
    /// The KDTree sees the new position only when Tick rebuilds it.
    /// </summary>
    public void SetAgentPosition(int agentNo, Vector3 position)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].position = position;
                break;
            }
        }
    }
    public void SetAgentPrefVelocity(int agentNo, Vector3 prefVelocity)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].prefVelocity = prefVelocity;
                break;
            }
        }
    }
    public void SetAgentRadius(int agentNo, float radius)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].radius = radius;
                break;
            }
        }
    }
    public void SetAgentTimeHorizon(int agentNo, float timeHorizon)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].timeHorizon = timeHorizon;
                break;
            }
        }
    }
    public void SetAgentVelocity(int agentNo, Vector3 velocity)
    {
        for (var i = 0; i < agents.Count; i++)
        {
            if (agents[i].id == agentNo)
            {
                agents[i].velocity = velocity;
                break;
            }
        }
    }
    /// <summary>
    /// Changes how far globalTime advances on each later Tick.
    /// </summary>
    public void SetTimeStep(float timeStep)
    {
        this.timeStep = timeStep;
    }
}
