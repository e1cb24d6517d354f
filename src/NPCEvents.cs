/*
 * Exposes four inspector-wired UnityEvents for a unit's searching, attacking, damage and death;
 * nothing here raises them.
 */
using UnityEngine;
using UnityEngine.Events;

public class NPCEvents : MonoBehaviour
{
    [Header("Events")]
    public UnityEvent OnStartSearching;
    public UnityEvent OnStartAttacking;
    public UnityEvent OnRecieveDamage;
    public UnityEvent OnDead;
}
