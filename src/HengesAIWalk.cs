/*
 * Runs a walking boss AI. When it hits a wall in its direction of travel, it turns around,
 * suspends its own Update and runs a MEC coroutine. The coroutine flips its facing and freezes it,
 * plays a shot sound after 0.25 seconds, starts the arrow portal horizontally closest to the
 * player after another 0.25 seconds, then unfreezes it one second later and resumes walking. Start
 * gathers the portals once from objects tagged as top spawners, along with the camera controller
 * and the player.
 */
using MEC;
using MoreMountains.CorgiEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HengesAIWalk : AIWalk
{
    public float freezeDurationOnWallHit;

    public GameObject shootSfx;

    /// <summary>
    /// While this is true, Update skips the target check, the wall check and movement input, so the
    /// same wall hit cannot start a second shooting sequence.
    /// </summary>
    bool stopUpdate;

    CameraController _cameraController;

    GameObject _player;

    private ArrowPortal[] arrowPortals;

    void Start()
    {
        this._character = GetComponent<Character>();
        _cameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
        _player = GameObject.FindGameObjectWithTag("Player");

        GameObject[] tempSpawners = GameObject.FindGameObjectsWithTag("BossTopSpawner");
        arrowPortals = new ArrowPortal[tempSpawners.Length];
        for (int i = 0; i < tempSpawners.Length; i++)
        {
            arrowPortals[i] = tempSpawners[i].GetComponent<ArrowPortal>();
        }
    }

    protected override void Update()
    {
        if (!this.stopUpdate)
        {
            // Target and wall checks run only when a dash ability exists and is not dashing.
            // Horizontal input is applied either way.
            if ((_characterDash != null) && (!_characterDash.isDashing()))
            {
                CheckForTarget();
                CheckForWalls();
            }

            _characterHorizontalMovement.SetHorizontalMove(_direction.x);
        }
    }

    protected override void CheckForWalls()
    {
        if (!ChangeDirectionOnWall)
        {
            return;
        }

        if ((_direction.x < 0 && _controller.State.IsCollidingLeft)
            || (_direction.x > 0 && _controller.State.IsCollidingRight))
        {
            ChangeDirection();
            this.stopUpdate = true;
            // The "Henges" tag groups these coroutines in MEC so they can be addressed by tag.
            Timing.RunCoroutine(_shoot(), "Henges");
        }
    }

    IEnumerator<float> _shoot()
    {
        // Flips to the opposite of whichever way the character currently faces.
        if (this._character.IsFacingRight)
        {
            this._character.Face(Character.FacingDirections.Left);
        }
        else
        {
            this._character.Face(Character.FacingDirections.Right);
        }
        ArrowPortal closestArrowPortal = this.getClosestPortal();
        this._character.Freeze();
        yield return Timing.WaitForSeconds(0.25f);
        if (this.shootSfx != null)
        {
            SoundManager.Instance.InstantiateAudioSource(shootSfx, shootSfx.GetComponent<AudioSource>().clip.length, transform.position, transform.rotation);
        }
        yield return Timing.WaitForSeconds(0.25f);
        closestArrowPortal.startArrows();
        yield return Timing.WaitForSeconds(1f);
        this._character.UnFreeze();
        this.stopUpdate = false;
    }

    private ArrowPortal getClosestPortal()
    {
        ArrowPortal closestSpawner = null;
        float closestDistance = float.PositiveInfinity;
        Vector3 playerPos = this._player.transform.position;
        foreach(ArrowPortal spawner in this.arrowPortals)
        {
            // Only x is compared, because the portal's x is placed at the player's height and
            // depth. For example, a portal at x 3 and a player at x 7 give a squared distance of
            // 16.
            Vector3 eqHeightDirection = new Vector3(spawner.transform.position.x, playerPos.y, playerPos.z);
            Vector3 direction = eqHeightDirection - playerPos;
            float distanceSquaredToPoint = direction.sqrMagnitude;
            if(distanceSquaredToPoint < closestDistance)
            {
                closestSpawner = spawner;
                closestDistance = distanceSquaredToPoint;
            }         
        }

        // Returns null if there are no portals.
        return closestSpawner;
    }
}
