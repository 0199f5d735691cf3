/*
 * Drives one ship's hit, engine, warp-in and destruction effects, reading the ship's parts through
 * its Thing component and shared prefabs through Core's fx. Start caches these, collects the
 * children of an "FX" child as explosion slots and picks a dissolve time by hull type. Engine and
 * dissolve changes are HOTween tweens on the engineGlow and dissolve properties, whose setters
 * write shader floats. DestroyShip swaps renderers to the burn-out material, starts the slot
 * explosions and, once the dissolve tween completes, calls destroyGameObject to return the ship to
 * the "Ships" pool.
 */
using PathologicalGames;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class FX : MonoBehaviour {
    Core core;
    Thing thing;
    private Material hullMat;
    bool enginesWarm;
    /// <summary>
    /// Length in seconds of the dissolve tween in DestroyShip, chosen in Start from the hull type.
    /// </summary>
    float destroyDelay;


    public GameObject wpStart;
    public GameObject wpEnd;
	
	public Vector3 warpToPoint;

    Transform ctransform;

    AudioSource engineNoise;
    public bool isEngineRunning = false;

    F3DWarpJump warpJump;
	
	public bool shortRangeJump = false;


    /// <summary>
    /// Index of the explosion slot that SpawnNextExplosion uses next; BeginShipExplosion resets it
    /// to 0.
    /// </summary>
    int shipExplosionCounter;

    /// <summary>
    /// Filled in Start in the FX child's order; BeginShipExplosion hands one SpawnNextExplosion
    /// callback per entry to FF.Time.AddTimer.
    /// </summary>
    List<Transform> ExplosionSlots = new List<Transform>();
    
    int CheckLeaderShipTimer = -1;
	
    void Start()
    {
        
        wpStart = new GameObject();
        wpEnd = new GameObject();

        core = GameObject.Find("_CoreScripts").GetComponent<Core>();

        thing = GetComponent<Thing>();
        // The root transform is the position Appear moves the agent to and where WarpIn places its
        // effect.
        ctransform = transform.root;
        hullMat = thing.hull.renderer.material;

        Transform fxPoints = transform.FindChild("FX");

        if (fxPoints != null)
        {

            foreach (Transform child in fxPoints)
            {
                ExplosionSlots.Add(child);
            }
        }

        wpStart.transform.parent = fxPoints;
        wpEnd.transform.parent = fxPoints;

        if (fxPoints == null)
        {
            Debug.Log("No explosion FX points set for: " + gameObject.name);
        }
        // Bigger hulls dissolve for longer, for example 8 seconds for a Station against 4 for
        // Small or Tiny.
        switch (thing.hullType)
        {
            case Thing.HullTypes.Capital:
                destroyDelay = 10;
                break;
            case Thing.HullTypes.Station:
                destroyDelay = 8;
                break;
            case Thing.HullTypes.Large:
                destroyDelay = 6;
                break;
            case Thing.HullTypes.Small:
            case Thing.HullTypes.Tiny:
                destroyDelay = 4;
                break;

        }
    }

    public void spawnHit(Vector3 point)
    {

        // The shieldsDown flag selects the list; Random.Range with ints excludes its upper bound,
        // so the index stays within the list, and parenting to the ship keeps the effect on the
        // hull.
        if (thing.mechanics.shieldsDown)
		{
			Transform newHit = PoolManager.Pools["Particles"].Spawn(core.fx.shieldHits[Random.Range(0,core.fx.shieldHits.Count)], point, Quaternion.identity);
			newHit.parent = thing.ctransform;
		}
		else {
            Transform newHit = PoolManager.Pools["Particles"].Spawn(core.fx.hullHits[Random.Range(0, core.fx.hullHits.Count)], point, Quaternion.identity);
            newHit.parent = thing.ctransform;
        }
    }


    public void DestroyShip()
    {
        // Every renderer gets the burn-out material before the dissolve tween raises _BurnOut from
        // 0 to 1.
        foreach (Renderer rend in thing.meshRenderers)
        {

            setDissolveShader(rend);
        }

        thing.mechanics.setTrailActive(false);



        BeginShipExplosion();
        // The despawn waits for the dissolve to finish, e.g. 10 seconds for a Capital, so
        // explosions scheduled past that delay are dropped once the ship is pooled.
        HOTween.To(this, destroyDelay, new TweenParms().Prop("dissolve", 1f).OnStepComplete(destroyGameObject));

    }

    public void enginesUp()
    {
        // The previous noise source goes back to F3DPool first, so each ship keeps one engine
        // sound; isEngineRunning turns true only when the 8-second glow tween to 300 completes.
        if (engineNoise)
        {
            F3DPool.instance.Despawn(engineNoise.transform);
        }
        engineNoise = F3DAudioController.instance.setEngineNoise(thing.ctransform.position, thing.ctransform, thing.hullType, F3DAudioController.EngineNoise.High);

        HOTween.To(this, 8, new TweenParms().Prop("engineGlow", 300f).OnStepComplete(setEnginesRunning));
    }

    public void enginesUpWarp()
    {
        if (engineNoise)
        {
            F3DPool.instance.Despawn(engineNoise.transform);
        }
        engineNoise = F3DAudioController.instance.setEngineNoise(thing.ctransform.position, thing.ctransform, thing.hullType, F3DAudioController.EngineNoise.Max);

        // Same sequence as enginesUp, but at Max noise and reaching a glow of 700 within 1 second.
        HOTween.To(this, 1, new TweenParms().Prop("engineGlow", 700f).OnStepComplete(setEnginesRunning));
    }

    public void setEnginesRunning()
    {
        isEngineRunning = true;
    }

    public void enginesDown()
    {
        if (engineNoise)
        {
            F3DPool.instance.Despawn(engineNoise.transform);
        }
        engineNoise = F3DAudioController.instance.setEngineNoise(thing.ctransform.position, thing.ctransform, thing.hullType, F3DAudioController.EngineNoise.Medium);

        // The flag is cleared only when the 4-second fade to 10 completes, so isEngineRunning
        // stays true while the glow falls.
        HOTween.To(this, 4, new TweenParms().Prop("engineGlow", 10f).OnStepComplete(setEnginesDown));
    }

    public void setEnginesDown()
    {
        isEngineRunning = false;
    }

    public void Appear()
    {
        // Puts the ship's agent back into the simulation at the root position with no movement
        // state; any ship that is not the wingleader is set to follow it.
        thing.agent.inSimulation = true;
        thing.movement.setPosition(this.ctransform.position);
        thing.movement.shipState = Move.ShipState.None;

        if (thing.formation.position != Formation.Position.Wingleader)
        {
            thing.movement.isFollowingWL = true;
        }
        thing.mechanics.setShipVisible(true);
    }

    public void WarpIn()
    {
        // The fake ship is parented to the effect's ShipPos so it moves with the jump; the
        // callbacks passed with 2, 3 and 3.5 play the sound, show the fake and then swap it for
        // the real ship.
        Transform fxWarpIn = PoolManager.Pools["Particles"].Spawn(core.fx.getWarpFX(thing.hullType), ctransform.position, ctransform.rotation);
        warpJump = fxWarpIn.GetComponent<F3DWarpJump>();

        thing.flotillaShip.shipFake.position = warpJump.ShipPos.position;
        thing.flotillaShip.shipFake.parent = warpJump.ShipPos;

        FF.Time.AddTimer(2, 1, initSound);
        FF.Time.AddTimer(3, 1, showWarpIn);
        FF.Time.AddTimer(3.5f, 1, doneWarpIn);


    }

    public void initSound()
    {
        F3DAudioController.instance.WarpIn(ctransform.position);
    }

    public void showWarpIn()
    {
        thing.flotillaShip.shipFake.active = true;
  
    }

    public void doneWarpIn()
    {
        // The fake is detached from the warp effect before the flotilla despawns it.
        thing.flotillaShip.shipFake.parent = null;
        thing.flotilla.despawnFakeShip(thing.flotillaShip);
        Appear();
    }


    #region HOTween Engines
    // ================================================================
    // HOTWEEN PROPERTIES
    // ================================================================
    public float dissolve
    {
        // The getter always returns 0, so a tween on dissolve starts from 0 whatever value was
        // last written.
        get { return 0; }
        set
        {
            foreach (Renderer rend in thing.meshRenderers)
            {
                rend.material.SetFloat("_BurnOut", value);
            }
        }
    }

    public float engineGlow
    {
        get
        {
            // Only the first renderer's material is read and written; a material without _EngGlow
            // reads as 0.
            if (thing.meshRenderers[0].material.HasProperty("_EngGlow"))
            {
                return thing.meshRenderers[0].material.GetFloat("_EngGlow");
            }
            else
            {
                return 0f;
            }
        }
        set
        {
            thing.meshRenderers[0].material.SetFloat("_EngGlow", value);
        }
    }




    #endregion

    public void destroyGameObject()
    {

        // Capitals get their big explosion here at despawn, while Stations get theirs from
        // BeginShipExplosion.
        if (thing.hullType == Thing.HullTypes.Capital)
        {
            spawnBigBoom();      
        }
		
		foreach(TurretThing thisTurret in thing.turretThings.Values) {
			if (thisTurret.fire != null) {
				thisTurret.fire.SetActive(false);
			}
		}

        thing.movement.shipState = Move.ShipState.None;
        // Its agent leaves the simulation too: left there, it drifts on and pulls the ship to it when the
        // pool brings the ship back.
        thing.agent.inSimulation = false;
        // The ship is put back under Core's transform before going into the pool.
        transform.parent = Core.instance.ctransform;
        PoolManager.Pools["Ships"].Despawn(transform);
    }

    private void spawnBigBoom()
    {
        PoolManager.Pools["Particles"].Spawn(core.fx.bigExplosion, transform.position, Quaternion.identity);
    }

    private void setDissolveShader(Renderer renderer)
    {
        renderer.material = core.fx.burnOut;
        renderer.material.SetFloat("_BurnOut", 0);
    }



    #region Shipexplosions

    public void BeginShipExplosion()
    {
        shipExplosionCounter = 0;
        if (thing.hullType == Thing.HullTypes.Station)
        {
            FF.Time.AddTimer(1, 1, spawnBigBoom);
        }

        for (int i = 0; i < ExplosionSlots.Count; i++)
        {
            // Slot 5, for example, gets 0.5 plus a random 0.3 to 6, so a value between 0.8 and
            // 6.5.
            FF.Time.AddTimer((i / 10f) + Random.Range(0.3f, 6f), 1, SpawnNextExplosion);
        }
    }

    void SpawnNextExplosion()
    {
        // A blast still pending once the ship is back in the pool, or out of it again, is dropped.
        if (!gameObject.activeSelf || !thing.mechanics.isDestroyed)
            return;
        // Each blast picks a random explosion prefab and is parented to the ship, so it moves with
        // the dissolving hull.
        Transform explodingMesh = core.fx.shipExplosions[Random.Range(0, core.fx.shipExplosions.Count)];
        // Each call takes the next slot in turn.
        PoolManager.Pools["Particles"].Spawn(explodingMesh, ExplosionSlots[shipExplosionCounter].position, Quaternion.identity, thing.ctransform);
        F3DAudioController.instance.Explosion(thing.ctransform.position);
        shipExplosionCounter++;
    }




    #endregion

}
