/*
 * Holds one unit's tunable settings as inspector fields: its type, era and tier, plus retreat,
 * flight, hit-effect, death, vehicle, giant and flame-thrower settings. It has no methods; other
 * components read these values.
 */
using System;
using UnityEngine;

public class NPCBehaviourType : MonoBehaviour
{
    /// <summary>
    /// NPCManager reads this Type when choosing targets: units of type AirWithContinueFire or
    /// AirWithStaticFire are skipped when the attacker's weapon is MELEE.
    /// </summary>
    public NPCTypes Type;
    public NPCEra Era;
    public AirForceTier Tier;

    [Header("Retreat Controls")]
    public float cooldown;
    public float nawaz_cd;
    /// <summary>
    /// Defaults to 20; no code here reads it.
    /// </summary>
    public float RetreatPointOffset = 20;
    public float retreatCoolDown = 5;

    [Header("Air Controls")]
    public Transform RetreatPoint;
    public float rotatespeed;
    public float AttackRotateSpeed;
    public Transform LandingPoint;
    public float moveUpTime = 2;
    public float moveDowntime = 2;
    public bool InAir;

    [Header("Hit Effects")]
    public GameObject BloodEffect;
    public GameObject EffectPoint;
    public GameObject DragonHitEffectParticle;

    [Header("Dead Types")]
    public DeadType DeadEffect;
    public GameObject RagDoll;
    public DestroyRagdoll RagDollScript;
    public GameObject ChildThrowing;
    public GameObject DeadReplacement;
    public GameObject Particle;

    [Header("Air Dead")]
    public bool ApplyTorqueOnDead;

    [Header("Car Effects")]
    public ObjectRotator[] WheelRotation;
    public Vector3 ConstantForceDownForce;

    [Header("Giant Control")]
    public float GiantAnimationSpeed = 2;
    /// <summary>
    /// Defaults to (-1, 3, -1); this is a field default only.
    /// </summary>
    public Vector3 BodyTorque = new Vector3(-1, 3, -1);
    [Header("Flame Thrower")]
    public ParticleSystem Flame;
    public ParticleSystem Smoke;
}
