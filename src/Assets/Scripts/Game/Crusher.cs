/*
 * Moves a piston rigidbody through a repeating cycle. It waits the current entry of
 * crushRestoreIntervals, then moves out along crushDirection over crushTime with smoothing. It
 * then waits the next entry and returns linearly over restoreTime. The ragdoll handler is enabled
 * only while crushing. Timer, state, interval index and rest position are serialized, so a loaded
 * game resumes mid-cycle.
 */
using UnityEngine;

public class Crusher : GameBaseBehaviour
{
    [SerializeField] protected float crushTime = .2f;
    [SerializeField] protected float restoreTime = 1f;

    [SerializeField] protected Rigidbody piston;

    [SerializeField] protected Vector3 crushDirection;
    /// <summary>
    /// The wait times are used in turn for the Ready and Crushed phases, cycling through the array.
    /// A null or empty array leaves the crusher idle.
    /// </summary>
    [SerializeField] protected float[] crushRestoreIntervals;

    [SerializeThis] protected float time;

    protected enum CrusherState
    {
        Ready,
        Crushing,
        Crushed,
        Restoring
    };
    
    [SerializeThis] 
    protected CrusherState state;

    [SerializeThis]
    protected int currentInterval;
    private RagdollOnCollision ragdollHandler;

    [SerializeThis] protected Vector3 originalPosition;

    protected override void Awake()
    {
        base.Awake();

        ragdollHandler = GetComponentInChildren<RagdollOnCollision>();

        if (this.IsBeingDeserialized()) return;

        time = 0f;
        state = CrusherState.Ready;

        currentInterval = 0;

        // Captured only on a fresh start. On load the serialized rest position is kept, because
        // the piston may be mid-stroke.
        originalPosition = piston.position;

        ragdollHandler.IsEnabled = false;
    }

    void Update()
    {
        if (LevelSerializer.IsDeserializing) return;

        if (crushRestoreIntervals == null || crushRestoreIntervals.Length == 0) return;

        time += Time.deltaTime;

        switch (state)
        {
            case CrusherState.Ready:
            case CrusherState.Crushed:
                if (time >= crushRestoreIntervals[currentInterval])
                {
                    // Example with intervals {2, 1}: wait 2 s in Ready, crush, wait 1 s in
                    // Crushed, restore, then 2 s again. The modulo wraps the index back to 0.
                    currentInterval = (currentInterval + 1)%crushRestoreIntervals.Length;

                    time = 0f;
                    state = state == CrusherState.Crushed ? CrusherState.Restoring : CrusherState.Crushing;

                    if (state == CrusherState.Crushing)
                    {
                        ragdollHandler.IsEnabled = true;
                    }
                }
                break;

            case CrusherState.Crushing:
                if (time >= crushTime)
                {
					piston.MovePosition(originalPosition + crushDirection);
                    time = 0f;
                    state = CrusherState.Crushed;
                    ragdollHandler.IsEnabled = false;
                }
                else
                {
                    var v = Mathf.SmoothStep(0f, 1f, time / crushTime);
					piston.MovePosition(originalPosition + v*crushDirection);
                }
                break;

            case CrusherState.Restoring:
                if (time >= restoreTime)
                {
					piston.MovePosition(originalPosition);
                    time = 0f;
                    state = CrusherState.Ready;
                }
                else
                {
                    // The return is linear, unlike the smoothed crush. Halfway through
                    // restoreTime, the piston sits half of crushDirection away from its rest
                    // position.
                    var v = 1.0f - time / restoreTime;
					piston.MovePosition(originalPosition + v * crushDirection);
                }
                break;
        }
    }
}
