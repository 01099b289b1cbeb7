/*
 * Drives a trigger-controlled grinder that toggles between a solid stopped state and a running
 * state with a destroyer zone, sound and particles. Start, OnDeserialized and DoTrigger all route
 * through StartGrinder or StopGrinder. The running flag is saved with the level, so a restored
 * grinder resumes the state it was saved in. Its destroyer raises CatcherDestroyed, which stops
 * it.
 */
using System;
using UnityEngine;

public class Grinder : Triggerable
{
    /// <summary>
    /// If the game is started and this switch is true, the grinder is automatically running.
    /// </summary>
    [SerializeField]
    public bool InitialRunning = true;

    [SerializeField]
    private float rotationSpeed = 360f;
    [SerializeField]
    private GameObject grinderCollider;
    [SerializeField]
    private GameObject destroyer;
    [SerializeField]
    private Transform rotor1;
    [SerializeField]
    private Transform rotor2;

    public AudioSource AudioRunningEmpty;

    [SerializeThis]
    private bool running;

    private ParticleSystem[] particles;
    private DestroyOnTouch destroyerComponent;

    public float RotationSpeed
    {
        get { return rotationSpeed; }
    }

    // Use this for initialization
    void Start()
    {
        particles = GetComponentsInChildren<ParticleSystem>();

        destroyerComponent = destroyer.GetComponent<DestroyOnTouch>();
        // Subscribed before the deserialization check so restored grinders still react to the
        // catcher being destroyed.
        destroyerComponent.CatcherDestroyed += CatcherDestroyed;

        // When the level is being restored, OnDeserialized sets the state instead of
        // InitialRunning.
        if (this.IsBeingDeserialized())
            return;

        if (InitialRunning)
            StartGrinder();
        else
            StopGrinder();

        // Keeps the trigger state in line with the actual running state.
        TriggerState = running ? TriggerState1 : TriggerState0;
    }

    private void CatcherDestroyed(object sender, EventArgs e)
    {
        // as soon as the catcher is destroyed, 
        // stop the grinder
        StopGrinder();
    }

    private void OnDeserialized()
    {
        if (running)
            StartGrinder();
        else
            StopGrinder();
    }

    /// <summary>
    /// Running swaps the solid collider for the destroyer object.
    /// </summary>
    public void StartGrinder()
    {
        if (AudioRunningEmpty != null) AudioRunningEmpty.Play();
        running = true;

        // move into running state
        grinderCollider.SetActive(false);
        destroyer.SetActive(true);
        
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                particle.enableEmission = true;
            }
        }
    }

    public void StopGrinder()
    {
        if (AudioRunningEmpty != null) AudioRunningEmpty.Stop();
        running = false;

        // move into stop state
        grinderCollider.SetActive(true);
        destroyer.SetActive(false);
        
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                particle.enableEmission = false;
            }

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (LevelSerializer.IsDeserializing)
            return;

        if (!running)
            return;

        // The rotors spin in opposite directions about Y at RotationSpeed degrees per second; at
        // 360 and 60 fps that is 6 degrees per frame each.
        rotor1.Rotate(0f, -RotationSpeed * Time.deltaTime, 0f);
        rotor2.Rotate(0f, RotationSpeed * Time.deltaTime, 0f);
    }

    /// <summary>
    /// Acts only on a real change of state and always reports the trigger as handled.
    /// </summary>
    protected override bool DoTrigger(int triggerState, GameObject sender)
    {
        if (triggerState == TriggerState1 && !running)
        {
            StartGrinder();
        }
        else if (triggerState == TriggerState0 && running)
        {
            StopGrinder();
        }

        return true;
    }
}
