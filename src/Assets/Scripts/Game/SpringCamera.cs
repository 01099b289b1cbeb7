using UnityEngine;

/// <summary>
/// A camera that springs each frame towards its target (a point, or an object it follows) and rotation, plus a pan.
/// </summary>
public class SpringCamera : GameBaseBehaviour
{
    public float Stiffness = 4f;
    public float PanSpeed = 0.05f;
    public float MaxPan = 3f;
    public Vector3 FollowOffset = new Vector3(0f, 2f, -10f);

    /// <summary>
    /// A look area the level sets for a while; the pan control hides meanwhile.
    /// </summary>
    public GameObject TmpLookArea;

    private Transform _follow;
    private Vector3 _followOffset;
    private float _followStiffness;
    private float _yaw, _pitch, _currentYaw, _currentPitch;

    public Vector3 Target { get; private set; }
    public Vector2 Pan { get; private set; }

    public void SetTarget(Vector3 target)
    {
        _follow = null;
        Target = target;
    }

    public void SetRotation(float yaw, float pitch)
    {
        _yaw = yaw;
        _pitch = pitch;
    }

    public void Follow(Transform target, Vector3 offset, float stiffness)
    {
        _follow = target;
        _followOffset = offset;
        _followStiffness = stiffness;
    }

    public void AddPanVelocity(Vector2 velocity)
    {
        var pan = Pan + velocity * PanSpeed;
        Pan = pan.magnitude > MaxPan ? pan * (MaxPan / pan.magnitude) : pan;
    }

    public void ResetPan()
    {
        Pan = Vector2.zero;
    }

    void LateUpdate()
    {
        if (_follow != null)
        {
            Target = _follow.position + _followOffset;
        }

        float t = Mathf.Clamp01((_follow != null ? _followStiffness : Stiffness) * Time.deltaTime);
        CachedTransform.position = Vector3.Lerp(CachedTransform.position, Target + Pan.Vec3XY(), t);
        _currentYaw = Mathf.Lerp(_currentYaw, _yaw, t);
        _currentPitch = Mathf.Lerp(_currentPitch, _pitch, t);
        CachedTransform.rotation = Quaternion.Euler(_currentPitch, _currentYaw, 0f);
    }
}
