/*
 * Creates the shared RVOSimulator in Awake, ahead of other components' Start, and advances it once
 * per frame by the frame's elapsed time. SetPreferredVelocities and UpdateVisualization index
 * goals and agents by simulator agent number, so both lists need an entry for every agent.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISimulator : MonoBehaviour {

    private const float M_PI = 3.14159265f;

    public static RVOSimulator sim;

    public List<Vector3> goals;

    private List<Transform> agents;

    public Transform agentPrefab;

    void Awake()
    {
        sim = new RVOSimulator();
        InitScenario();
    }

    void InitScenario()
    {
        goals = new List<Vector3>();
        agents = new List<Transform>();

        sim.SetAgentDefaults(25f,10, 10f, 2f, 5f, Vector3.zero);
    }
    void SetPreferredVelocities()
    {
        // Steer each agent towards its goal, capped at a speed of 5 when further than one unit away.
        for (int i = 0; i < sim.GetNumAgents(); ++i)
        {
            Vector3 goalVector = goals[i] - sim.GetAgentPosition(i);
            if (goalVector.sqrMagnitude > 1.0f)
            {
                goalVector = goalVector.normalized * 5f;
            }

            sim.SetAgentPrefVelocity(i, goalVector);
        }
    }
    void UpdateVisualization()
    {
        for (int i = 0; i < sim.GetNumAgents(); ++i)
            agents[i].position = sim.GetAgentPosition(i);
    }

    void Update()
    {
        // Set the timestep
        sim.SetTimeStep(Time.deltaTime);
        // Tick follows the timestep update so each step covers exactly this frame.
        sim.Tick();
    }
}
