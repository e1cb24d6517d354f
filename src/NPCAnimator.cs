using UnityEngine;

/// <summary>
/// Plays the unit's animator states by the names set in the inspector.
/// </summary>
public class NPCAnimator : MonoBehaviour
{
    public string IdleState = "Idle";
    public string ChaseState = "Run";
    public string StrafeState = "Walk";
    public string AttackState = "Attack";
    public string AttackState1 = "Attack1";
    public string DamageState = "Damage";
    public string DeathState = "Death";

    Animator Anim;
    string CurrentState;

    public void Init()
    {
        Anim = GetComponentInChildren<Animator>();
    }

    public void UpdateAnimator(string State)
    {
        if (Anim == null)
        {
            return;
        }

        // Looping states are not restarted every tick; hits and attacks may play again.
        if (State == CurrentState && State != DamageState && State != AttackState && State != AttackState1)
        {
            return;
        }

        Anim.Play(State);
        CurrentState = State;
    }
}
