/*
 * Moves a unit's Rigidbody under external control. Init caches the Rigidbody, the behaviour and
 * the child wheel colliders, and must run before StartMovement. StartMovement stores a target and
 * direction flags. NPCManager then calls FixedUpdateMe every physics step, which moves the unit by
 * position rather than by force until StopMovement or MoverDead clears CanMove.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class NPCMovement : MonoBehaviour
{
    #region Movement Attributes
    [Header("Movement Attributes")]
    public float MoveSpeed = 100;
    public float MoveUp = 10;
    public float RotateSpeed = 360;

    bool canRotate, moveUp, moveDown;
    Rigidbody rb;
    private Transform target;

    NPCBehaviour behaviour;

    bool CanMove;
    #endregion

    #region CAR TRACK MOVEMENT
    [Header("Movement Attributes Car")]
    public float MoveTorque = 100;
    public float AdditionalBrakeTorque = 1;

    public bool TankTrack;

    public Texture[] Track;
    public MeshRenderer[] TrackMat;
    public float moveTick = 0.1f;
    public float speed = 40f;

    public bool CanDebug;


    private int currentTTIdx;
    #endregion

    List<WheelCollider> wheel = new List<WheelCollider>();

    /// <summary>
    /// Initalization
    /// </summary>
    public void Init()
    {
        rb = GetComponent<Rigidbody>();
        behaviour = GetComponent<NPCBehaviour>();
        GetComponentsInChildren<WheelCollider>(wheel);
    }
    /// <summary>
    /// Start Movement to a Target , continue to move
    /// </summary>
    public void StartMovement(Transform Target, bool rotation, bool Up, bool Down)
    {
        // A null target is ignored, so any earlier movement state stays as it was.
        if (Target != null)
        {
            rb.isKinematic = false;
            target = Target;
            canRotate = rotation;
            moveUp = Up;
            moveDown = Down;

            CanMove = true;
        }
    }

    public void FixedUpdateMe()
    {
        if (CanMove)
        {
            // TARGET MOVEMENT - TARGET OR POI
            if (target != null)
            {
                if(CanDebug)
                {
                    print(target.name);
                }
                // With rotation on, the unit moves forward and turns toward the target through
                // LookAtCustom. With it off, the unit backs away along its current facing without
                // turning.
                if (canRotate)
                {
                    // Because this runs from FixedUpdate, Time.deltaTime is the fixed step; with
                    // MoveSpeed 100 and a 0.02 s step the unit moves 2 units per call.
                    rb.MovePosition(transform.position + transform.forward * Time.deltaTime * MoveSpeed);
                    if (TankTrack)
                    {
                        MoveTrack();
                    }

                    behaviour.LookAtCustom(RotateSpeed, target);
                }
                else if (!canRotate)
                {
                    if (TankTrack)
                    {
                        MoveTrack();
                    }

                    rb.MovePosition(transform.position + -transform.forward * Time.deltaTime * MoveSpeed);
                }
            }

            // UP DIRECTION
            if (moveUp)
            {
                rb.useGravity = false;
                rb.MovePosition(transform.position + transform.up * Time.deltaTime * MoveUp);
            }

            // DOWN DIRECTION
            if (moveDown)
            {
                rb.useGravity = true;
                rb.MovePosition(transform.position + -transform.up * Time.deltaTime * MoveUp);
            }
        }
    }

    public void MoverDead()
    {
        CanMove = false;
        // Velocity is cleared as well as the flag, so leftover physics motion stops too.
        rb.velocity = Vector3.zero;
    }

    public Rigidbody GetBody()
    {
        return rb;
    }

    private void MoveTrack()
    {
        // moveTick holds the time of the next texture swap, which then happens every 0.144 s and
        // wraps past the last Track texture. Both TrackMat entries 0 and 1 are written, so two
        // renderers are required.
        if (Time.time > moveTick)
        {
            currentTTIdx++;

            if (currentTTIdx >= Track.Length)
            {
                currentTTIdx = 0;
            }

            TrackMat[0].material.mainTexture = Track[currentTTIdx];
            TrackMat[1].material.mainTexture = Track[currentTTIdx];

            moveTick = Time.time + 0.144f;
        }
    }

    /// <summary>
    /// Stop Movement
    /// </summary>
    public void StopMovement()
    {
        CanMove = false;
    }

    /// <summary>
    /// Lets the caller switch between chasing and backing off while already moving.
    /// </summary>
    public void ChangeRotation(bool boolean)
    {
        canRotate = boolean;
    }
}
