/*
 * Steps a unit's behaviour. StartBattle caches the unit's NPCBehaviour, NPCBehaviourType and
 * NPCWeapon and starts the loop; RunState reads those caches, so StartBattle must run first. Each
 * tick RunState reads CurrentState, which ChangeNPCState sets, and calls the NPCBehaviour method
 * that fits the unit's type. NPCDead switches the unit's scripts and colliders off; the car and
 * flying variants do the same and add their own cleanup.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Runs the unit's current state every 0.1 seconds of game time through the NPCBehaviour method
/// for its kind, and tears the unit's parts down on death.
/// </summary>
public class NPCStateManager : MonoBehaviour
{
    /// <summary>
    /// A new state set here takes effect at the next tick, up to 0.1 seconds later.
    /// </summary>
    public NPCStates CurrentState;

    NPCBehaviour AI;
    NPCBehaviourType Type;
    NPCWeapon Weapon;

    public void ChangeNPCState(NPCStates State)
    {
        CurrentState = State;
    }

    public void StartBattle()
    {
        AI = GetComponent<NPCBehaviour>();
        Type = GetComponent<NPCBehaviourType>();
        Weapon = GetComponent<NPCWeapon>();
        StartCoroutine(StateLoop());
    }

    // The counters in NPCBehaviour add 0.1 per call, so one call per 0.1 seconds keeps them in
    // seconds.
    IEnumerator StateLoop()
    {
        while (true)
        {
            RunState();
            // WaitForSeconds follows the time scale: at a time scale of 2 the state runs 20 times
            // a real second.
            yield return new WaitForSeconds(0.1f);
        }
    }

    void RunState()
    {
        // Both flying types share the air methods in every state.
        bool Air = Type.Type == NPCTypes.AirWithContinueFire || Type.Type == NPCTypes.AirWithStaticFire;
        bool Cavalry = Type.Type == NPCTypes.Cavalry;
        bool Cars = Type.Type == NPCTypes.Cars;

        switch (CurrentState)
        {
            case NPCStates.Idle:
                AI.Idle();
                break;
            case NPCStates.Search:
                if (Air)
                {
                    AI.SearchAir();
                }
                else
                {
                    AI.Search();
                }
                break;
            case NPCStates.Chase:
                if (Cavalry)
                {
                    AI.ChaseCavalry();
                }
                else if (Air)
                {
                    AI.ChaseAir();
                }
                else if (Cars)
                {
                    AI.ChaseCars();
                }
                else
                {
                    AI.Chase();
                }
                break;
            case NPCStates.Strafe:
                if (Air)
                {
                    AI.StrafeAir();
                }
                else
                {
                    AI.Strafe();
                }
                break;
            case NPCStates.Attack:
                if (Cavalry)
                {
                    AI.AttackCavalry();
                }
                else if (Air)
                {
                    AI.AttackAir();
                }
                else if (Cars)
                {
                    AI.AttackCars();
                }
                else if (Type.Type == NPCTypes.Ranged || Weapon.Weapon != NPCWeapons.MELEE)
                {
                    AI.AttackRanged();
                }
                else
                {
                    AI.Attack();
                }
                break;
            case NPCStates.Retreat:
                if (Cavalry)
                {
                    AI.RetreatForwardCavalry();
                }
                else if (Air)
                {
                    // Air retreat depends on the unit's tier, so it is handled here rather than in
                    // a single NPCBehaviour method.
                    RetreatAir();
                }
                else
                {
                    AI.RetreatBackward();
                }
                break;
            case NPCStates.FlyUp:
                AI.Fly();
                break;
            case NPCStates.FlyDown:
                AI.FlyDown();
                break;
            case NPCStates.Dead:
                if (Air)
                {
                    AI.DeadAir();
                }
                else if (Cars)
                {
                    AI.DeadCar();
                }
                else
                {
                    AI.Dead();
                }
                break;
        }
    }

    void RetreatAir()
    {
        // A tier with no case below does nothing while retreating.
        switch (Type.Tier)
        {
            case AirForceTier.PatrolingAttack:
                AI.RetreatForward();
                // After retreatCoolDown of patrolling the unit heads back over the centre.
                Type.nawaz_cd += 0.1f;
                // nawaz_cd grows by 0.1 per tick: with a retreatCoolDown of 3 the unit heads back
                // after 30 ticks, about 3 seconds.
                if (Type.nawaz_cd >= Type.retreatCoolDown)
                {
                    // MoveCenter is private; it resets nawaz_cd and goes back to Search.
                    AI.SendMessage("MoveCenter");
                }
                break;
            case AirForceTier.StayInAir:
                AI.RetreatBackward();
                break;
            case AirForceTier.None:
                AI.RetreatForwardGoesDown();
                break;
        }
    }

    /// <summary>
    /// The parts are passed in, so this method can act on State rather than only on the component
    /// it is called on.
    /// </summary>
    public void NPCDead(NPCStateManager State, NPCBehaviour AI, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType Type, NPCEvents Events)
    {
        // Stopping the loop here makes Dead run only once.
        State.StopAllCoroutines();
        // AI's coroutines are stopped before the script is disabled, since disabling a script does
        // not stop coroutines it already started.
        AI.StopAllCoroutines();
        AI.enabled = false;
        Mover.enabled = false;
        Weapon.StopAllCoroutines();
        if (Weapon.MeleeWeapon != null)
        {
            // Weapon.StopAllCoroutines above can end a swing before it switches its hitbox off, so
            // the hitbox is switched off here.
            Weapon.MeleeWeapon.GetComponent<Collider>().enabled = false;
        }
        Weapon.enabled = false;
        Anim.enabled = false;

        // Only the unit's own colliders: a ragdoll's limbs keep theirs.
        Collider[] Cols = AI.GetComponents<Collider>();
        for (int i = 0; i < Cols.Length; i++)
        {
            Cols[i].enabled = false;
        }
    }

    /// <summary>
    /// A flying unit is torn down exactly as a ground unit.
    /// </summary>
    public void NPCDeadAirPlaneDragon(NPCStateManager State, NPCBehaviour AI, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType Type, NPCEvents Events)
    {
        NPCDead(State, AI, Mover, Anim, Weapon, Type, Events);
    }

    public void NPCDeadCar(NPCStateManager State, NPCBehaviour AI, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType Type, NPCEvents Events, CarCreating Car, Transform particle)
    {
        NPCDead(State, AI, Mover, Anim, Weapon, Type, Events);

        // Every wheel must carry an ObjectRotator, or GetComponent returns null and this throws.
        for (int i = 0; i < Car.Wheels.Length; i++)
        {
            Car.Wheels[i].GetComponent<ObjectRotator>().enabled = false;
        }

        if (particle != null && particle.GetComponent<ParticleSystem>() != null)
        {
            // The particle goes back to the pool only after its duration, so the effect plays to
            // the end.
            PoolManager.Pools["Projectiles"].Despawn(particle, particle.GetComponent<ParticleSystem>().duration);
        }
    }
}
