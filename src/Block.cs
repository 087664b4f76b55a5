/*
 * Drives the look of one numbered game tile through its Animator: its health picks the scale
 * trigger, idle animation, visible dot set, hair set and colour. InitializeBlock must run first,
 * because it caches the BlocksDirector that idle updates read. UpdateHealth only stores new
 * values, and StopMoving or StopMerging then apply them. A move runs StartMovementEffects, then
 * StopMovementEffects and StopMoving, and a merge pairs StartMerging with StopMerging. Colour
 * changes run as per-frame coroutines over the mesh and the top sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour {
    private BlocksDirector blocksDirector;
    public SpriteRenderer[] blockTopSprites;
    public SpriteRenderer[] blockBottomSprites;
    public Texture body07Texture;
    public GameObject pivot;
    public GameObject blockParent;
    public GameObject scaleParent;
    public GameObject[] dots;
    /// <summary>
    /// Drives every health-keyed lookup: trigger names, dots[blockHealth - 1],
    /// hairSets[blockHealth] and the gradient, so it must stay inside those arrays' ranges.
    /// </summary>
    private int blockHealth;
    public AnimationCurve dotAnimationCurveOut;
    public AnimationCurve dotAnimationCurveIn;
    public AnimationCurve colorAnimationCurve;
    public Animator blockAnimator;
    public ParticleSystem movementParticle;
    public UnityEngine.Rendering.SortingGroup sortingGroup;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public Anima2D.SpriteMeshInstance spriteMesh;
    public Color crownColor;
    public GameObject[] hairSets;
    /// <summary>
    /// Seconds used for colour fades after moves and merges; spawning uses zero instead.
    /// </summary>
    private float newColorLerpTime = 0.3f;
    private Gradient gradient;
    public GameObject trailPrefab;
    public GameObject[] trailRight;
    public GameObject[] trailLeft;
    public GameObject[] trailUp;
    public GameObject[] trailDown;
    /// <summary>
    /// Set once health exceeds 6 and never cleared; after that StopMoving skips the scale, dot and
    /// hair refresh.
    /// </summary>
    private bool hasTransformedTo7 = false;
    public AnimationCurve movementBackCurve;
    /// <summary>
    /// Only StopMoving stores a handle here, so StartMerging can halt that pending dot swap.
    /// </summary>
    private Coroutine dotsRoutine;

    public void InitializeBlock(int health, Gradient m_gradient) {
        // Found by object name on each call; SetIdleAnimation reads this field, so this must run
        // before any idle update.
        blocksDirector = GameObject.Find("BlocksDirector").GetComponent<BlocksDirector>();

        blockHealth = health;
        gradient = m_gradient;

        // Spawned tiles pass zero lerp time, so their colour is set at once.
        SetColor(true);
        // Health is assigned above, so the scale, idle, hair and dot steps below all use the new
        // value.
        AnimateScaleChange();
        SetIdleAnimation(true);
        HairDownAndUp();
        SetDots();
        ShowDots();
    }

    public void StartMoving() {
    }
    public void StopMoving() {
        SetColor(false);
        if (!hasTransformedTo7) {
            AnimateScaleChange();
            // The handle is kept so a merge that starts during the 0.15 s wait can stop it.
            dotsRoutine = StartCoroutine(DotsHideAndShowAndSet());
            HairDownAndUp();
        }
        SetIdleAnimation(true);
    }

    public void StartMerging(bool isMainBlock) {
        if (isMainBlock) {

            if (dotsRoutine != null) {
                // Stopping first keeps the delayed SetDots and ShowDots from firing after the
                // HideDots below.
                StopCoroutine(dotsRoutine);
            }
            HideDots();
            blockAnimator.SetTrigger("BodyMergeParent");
        } else {
            blockAnimator.SetTrigger("BodyBeingMerged");
            SetColor(false);
        }
    }
    public void StopMerging(bool isMainBlock) {
        if (isMainBlock) {
            SetColor(false);
            AnimateScaleChange();
            SetDots();
            ShowDots();
            // Hair is swapped instantly here, unlike the hide, wait and show sequence used on
            // spawn and after moves.
            SetHairsetInstantly();
            ShowHair();
            SetIdleAnimation(true);
        } else {
        }
    }

    private void HitWallAnimation() {
    }
    private void AnimateScaleChange() {
        // For example, health 3 fires "ScaleTo3", so the Animator needs a trigger for each
        // reachable health.
        string param = "ScaleTo" + blockHealth;
        blockAnimator.SetTrigger(param);
    }
    public void UpdateHealth(int health, Gradient m_gradient) {
        // Only stores; nothing visible changes until a later StopMoving, StopMerging or SetColor.
        blockHealth = health;
        gradient = m_gradient;
    }
    public void SetColor(bool isSpawned) {
        if (isSpawned) {
            SetNewColor(0.0f, gradient, false);
        } else {
            SetNewColor(newColorLerpTime, gradient, true);
        }
    }

    /// <summary>
    /// Turns every dot object off, then shows one: health 1 shows dots[0] and health 4 shows
    /// dots[3].
    /// </summary>
    private void SetDots() {
        foreach (GameObject d in dots) {
            d.SetActive(false);
        }
        dots[blockHealth - 1].SetActive(true);
    }
    // Coroutines
    IEnumerator DotsHideAndShowAndSet() {
        blockAnimator.SetTrigger("HideDots");
        // Waits for the hide animation before swapping the active dot object, so the swap is not
        // seen.
        yield return new WaitForSeconds(.15f);
        //set dots array active in code
        SetDots();
        //play the show animation
        blockAnimator.SetTrigger("ShowDots");
    }
    private void HideDots() {
        blockAnimator.SetTrigger("HideDots");
    }
    private void ShowDots() {
        blockAnimator.SetTrigger("ShowDots");
    }

    private void HideHair() {
        blockAnimator.SetTrigger("HideHair");
    }
    private void ShowHair() {
        blockAnimator.SetTrigger("ShowHair");
    }

    public void HairDownAndUp() {
        StartCoroutine(HairDownAndUpAnimation());
    }

    public void SetHairsetInstantly() {
        foreach (GameObject h in hairSets) {
            h.SetActive(false);
        }
        // Indexed by health itself, not health minus one, so hairSets needs an entry at index
        // blockHealth.
        hairSets[blockHealth].SetActive(true);

    }
    IEnumerator HairDownAndUpAnimation() {
        blockAnimator.SetTrigger("HideHair");
        yield return new WaitForSeconds(.15f);
        //set hairsets array active in code
        foreach (GameObject h in hairSets) {
            h.SetActive(false);
        }
        hairSets[blockHealth].SetActive(true);

        //play the show animation
        blockAnimator.SetTrigger("ShowHair");
    }

    public void SetIdleAnimation(bool isStart) {
        blockAnimator.SetTrigger("BackToIdle");
        // Health 3 gives "Body03Idle"; the name only fits single-digit health.
        string idleAnimName = "Body0" + blockHealth + "Idle";

        float idleSyncTime = blocksDirector.GetAnimationSyncTime(blockHealth);

        if (isStart) {
            blockAnimator.SetTrigger(idleAnimName);
            if (blockHealth < 7) {
                // A random phase in [0, 1] keeps blocks below health 7 from idling in lockstep;
                // health 7 keeps its current offset.
                blockAnimator.SetFloat("CycleOffset", Random.Range(0, 1f));
            }
        } else {
            blockAnimator.SetTrigger(idleAnimName);
        }

        if (blockHealth > 6 && !hasTransformedTo7) {
            hasTransformedTo7 = true;
        }
    }
    /// <summary>
    /// Gets the next color for collision check
    /// </summary>
    /// <returns></returns>
    public Color GetNextColor() {
        if (blockHealth == 7) {
            return crownColor;
        } else {
            return gradient.EvaluateForHealth(blockHealth);
        }
    }

    private void SetNewColor(float colorLerpTime, Gradient gradient, bool goesWhite) {

        // Health 7 replaces the gradient colour with crownColor, matching GetNextColor.
        Color newColor = gradient.EvaluateForHealth(blockHealth);
        if (blockHealth == 7) {
            newColor = crownColor;
        }


        // Unity runs each coroutine up to its first yield inside StartCoroutine, so the sprite
        // fades below read spriteMesh.color after the mesh has already taken its first step.
        StartCoroutine(AnimateMeshColor(spriteMesh.color, newColor, colorLerpTime, colorLerpTime, colorAnimationCurve));
        foreach (SpriteRenderer topSprite in blockTopSprites) {
            StartCoroutine(AnimateSpriteColor(topSprite, spriteMesh.color, newColor, colorLerpTime, colorLerpTime, colorAnimationCurve));
        }

    }

    public Color GetCurrentColor() {
        return spriteMesh.color;
    }

    private IEnumerator AnimateMeshColor(Color startColor, Color endColor, float toWhiteDuration, float fromWhiteDuration, AnimationCurve animationCurve) {
        float journey = 0;
        // With zero duration the loop still runs once: journey becomes deltaTime, deltaTime / 0 is
        // infinity, and Clamp01 gives 1, so endColor is set at once. With 0.3 s and 0.1 s frames,
        // percent goes roughly 0.33, 0.67 and 1, plus one clamped frame.
        while (journey <= toWhiteDuration) {
            journey = journey + Time.deltaTime;
            float percent = Mathf.Clamp01(journey / toWhiteDuration);
            float curvePercent = animationCurve.Evaluate(percent);

            Color colorToSet = Color.Lerp(startColor, endColor, curvePercent);
            spriteMesh.color = colorToSet;

            yield return null;
        }
    }

    private IEnumerator AnimateSpriteColor(SpriteRenderer sprite, Color startColor, Color endColor, float toWhiteDuration, float fromWhiteDuration, AnimationCurve animationCurve) {
        float journey = 0;
        // Same timing as AnimateMeshColor, applied to a single SpriteRenderer; one runs for each
        // top sprite.
        while (journey <= toWhiteDuration) {
            journey = journey + Time.deltaTime;
            float percent = Mathf.Clamp01(journey / toWhiteDuration);
            float curvePercent = animationCurve.Evaluate(percent);

            Color colorToSet = Color.Lerp(startColor, endColor, curvePercent);
            sprite.color = colorToSet;

            yield return null;
        }

    }

    public void StartMovementEffects(Direction m_direction) {
        // Clears the idle trigger one health step below the current one before firing the move
        // trigger; health 3 gives "Body02Idle".
        string str = (blockHealth - 1).ToString();
        string param = "Body0" + str + "Idle";
        blockAnimator.ResetTrigger(param);

        if (m_direction == Direction.Left) {
            blockAnimator.SetTrigger("MoveLeft");
            // Moving left spawns trails from the right-side anchors, on the trailing edge; moving
            // right uses trailLeft in the same way.
            foreach (GameObject t in trailRight) {
                var trail = Instantiate(trailPrefab, t.transform.position, Quaternion.identity);
                // Each trail is parented to the anchor's parent and keeps its spawn position, so
                // it follows that object.
                trail.transform.parent = t.transform.parent;
            }

        } else if (m_direction == Direction.Up) {
            blockAnimator.SetTrigger("MoveUp");
            foreach (GameObject t in trailUp) {
                var trail = Instantiate(trailPrefab, t.transform.position, Quaternion.identity);
                trail.transform.parent = t.transform.parent;
            }

        } else if (m_direction == Direction.Right) {
            blockAnimator.SetTrigger("MoveRight");
            foreach (GameObject t in trailLeft) {
                var trail = Instantiate(trailPrefab, t.transform.position, Quaternion.identity);
                trail.transform.parent = t.transform.parent;
            }

        } else if (m_direction == Direction.Down) {
            blockAnimator.SetTrigger("MoveDown");
            foreach (GameObject t in trailDown) {
                var trail = Instantiate(trailPrefab, t.transform.position, Quaternion.identity);
                trail.transform.parent = t.transform.parent;
            }

        }
        movementParticle.Play();
    }

    public void StopMovementEffects() {
        // Passing false skips the random cycle offset that a fresh start gets.
        SetIdleAnimation(false);
        movementParticle.Stop();
    }

    public void CantMoveAnimation() {
        blockAnimator.SetTrigger("No");
    }

    public void MoveNudge(Vector3 m_target) {
        StartCoroutine(MoveNudgeRoutine(m_target));
    }
    private IEnumerator MoveNudgeRoutine(Vector3 m_target) {
        Vector3 target = m_target;
        // Only the direction is kept; the nudge always reaches 0.1 units from the parent origin
        // and returns there, even when it starts while an earlier nudge is still running.
        target = target.normalized * .1f;

        Vector3 origin = Vector3.zero;
        float duration = .2f;
        float journey = 0;
        // Percent is not clamped and LerpUnclamped is used, so curve values outside 0 to 1
        // overshoot past the target or the origin.
        while (journey <= duration) {
            journey = journey + Time.deltaTime;
            float percent = journey / duration;
            float curvePercent = movementBackCurve.Evaluate(percent);

            pivot.transform.localPosition = Vector3.LerpUnclamped(origin, target, curvePercent);

            yield return null;
        }
    }
}
