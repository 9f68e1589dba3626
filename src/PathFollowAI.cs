/*
 * Moves an object along a PathMovement path with its own per-frame step, sets the animator's
 * Falling flag from the height difference to the current path point, and keeps an optional looping
 * sound created in Start and destroyed in OnDisable.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class PathFollowAI : PathMovement
{
    public GameObject loopSfx;

    private Animator _animator;

    private AudioSource currentLoopSfx;

    protected override void Start()
    {
        // This override does not call base.Start, so it runs PathMovement's Initialization itself
        // before reading the Animator.
        Initialization();
        _animator = GetComponent<Animator>();

        if (loopSfx != null)
        {
            currentLoopSfx = SoundManager.Instance.InstantiateAudioSource(loopSfx, -1f, this.transform.position, this.transform.rotation);
        }
    }

    private void OnDisable()
    {
        if (currentLoopSfx != null)
        {
            Destroy(currentLoopSfx.gameObject);
        }
    }

    public override void MoveAlongThePath()
    {
        switch (AccelerationType)
        {
            case PossibleAccelerationType.ConstantSpeed:
                // Heights are compared rounded to two decimals: a y of 1.234 against a target y of
                // 1.231 both give 1.23 and count as level, so Falling stays false.
                float newPosLine = Mathf.Round(transform.position.y * 100f)/100f;
                float camLine = Mathf.Round((_originalTransformPosition + _currentPoint.Current).y * 100f)/100f;
                if (newPosLine > camLine || newPosLine < camLine)
                {
                    _animator.SetBool("Falling", true);
                }
                else
                {
                    _animator.SetBool("Falling", false);
                }
                transform.position =
                    Vector3.MoveTowards(transform.position, _originalTransformPosition + _currentPoint.Current,
                        Time.deltaTime * MovementSpeed);
                break;
            case PossibleAccelerationType.EaseOut:
                // Lerp covers the fraction deltaTime times MovementSpeed of the remaining gap each
                // frame, so the object slows as it nears the point.
                transform.position = Vector3.Lerp(transform.position, _originalTransformPosition + _currentPoint.Current,
                    Time.deltaTime * MovementSpeed);
                break;
            case PossibleAccelerationType.AnimationCurve:
                float distance = (Vector3.Distance(_previousPoint, _currentPoint.Current));
                // A zero-length segment would leave the remap below with an empty input range, so
                // the frame is skipped.
                if (distance <= 0)
                {
                    return;
                }

                // Progress along the segment feeds the Acceleration curve: a segment of length 4
                // with 1 unit left gives remap 0.25 and progress 0.75, and the curve's value at
                // 0.75 scales the speed.
                float animCurveDistance = 1 - MMMaths.Remap(_distanceToNextPoint, 0, distance, 0, 1);
                float remappedSpeedMultiplier = Acceleration.Evaluate(animCurveDistance);
                transform.position = Vector3.MoveTowards(transform.position,
                    _originalTransformPosition + _currentPoint.Current,
                    Time.deltaTime * MovementSpeed * remappedSpeedMultiplier);
                break;
        }
    }
}
