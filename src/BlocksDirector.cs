/*
 * Owns the list of slider blocks on the board and runs their life cycle. A move request probes
 * with physics for the target floor, slides the block there, then marks it Changed. Each queued
 * connection check flood-fills from every Changed block through equal-health neighbours, and
 * groups of three or more go to a merge coroutine. That coroutine animates the blocks back along
 * their recorded trails, awards score (and crowns at health 7) and destroys the group's other
 * blocks. The Changed, Merging and Trail fields on each block carry state between these steps, and
 * mainDirector's coroutine registry lets a merge wait for merge animations to end. Game over fires
 * once the list has held exactly 25 blocks for over 0.2 s with no block merging or still Changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlocksDirector : MonoBehaviour {

    // ------------------ Shared Variables ------------------
    public MainDirector mainDirector;
    public SaveDataDirector saveDataDirector;
    public ThemesDirector themesDirector;
    public CameraDirector cameraDirector;
    public CrownsDispenser crownsDispenser;
    public GameObject currentFloor;

    [Header("Block movement offset")]
    public Vector2 offsetUp;
    public Vector2 offsetLeft;
    public Vector2 offsetDown;
    public Vector2 offsetRight;

    [Header("Animations")]
    private float blockMovementTime = .08f;
    public AnimationCurve movementCurve;
    public AnimationCurve movementBackCurve;
    private float mergeTime = .6f;
    public AnimationCurve mergeCurveStart;
    public AnimationCurve mergeCurveMiddle;
    public AnimationCurve mergeCurveFinish;
    public AnimationCurve scaleCurve;
    public Animator[] syncAnimators;

    [Header("Effects")]
    public GameObject largeExplosionEffect;
    public GameObject smallExplosionEffect;
    public GameObject multiplierEffect;
    public GameObject mergeEffectsPrefab;

    [Header("Audio")]
    public AudioSource blockMoveAudioSource;
    public AudioSource blockMergeAudioSource;
    public AudioSource blockCollideAudioSource;

    [Header("Spawn indicator")]
    public SpawnIndicator spawnIndicator;

    [Header("Block Layer Mask")]
    public LayerMask sliderblockLayerMask;



    // ------------------ Local Variables ------------------
    private int _checkingQueue = 0;
    /// <summary>
    /// Set only for the span of a CheckAllConnections call; HandleCheckingQueue will not start
    /// another check while it is true.
    /// </summary>
    private bool _checkingConnections = false;
    /// <summary>
    /// Holds the Time.time at which the counter started; 0 means it is not running.
    /// </summary>
    private float _gameOverCountDown = 0f; //creating a small delay before the game ends, this makes the game run smoother



    //lists
    private BlockList blocksInGame;
    /// <summary>
    /// Only these Add and Remove overloads raise OnContentChanged; inherited AddRange, Clear and
    /// RemoveAll do not, so SetBlocksInGame never starts or stops the game-over counter and
    /// ResetGame stops it itself.
    /// </summary>
    private class BlockList : List<SliderBlock> {
        public event EventHandler OnContentChanged;

        /// <summary>
        /// Hides List.Add rather than overriding it, so only calls made through a BlockList-typed
        /// reference reach this version and raise the event.
        /// </summary>
        public void Add(SliderBlock item) {
            base.Add(item);
            if (OnContentChanged != null) {
                OnContentChanged(this, null);
            }
        }

        /// <summary>
        /// Raises the event even when the item was not in the list and nothing was removed.
        /// </summary>
        public void Remove(SliderBlock item) {
            base.Remove(item);
            if (OnContentChanged != null) {
                OnContentChanged(this, null);
            }
        }
    }


    // ------------------ Battery save functions ------------------
    void OnBlockListContentChanged(object sender, EventArgs e) {
        // The sender is the BlockList that raised the event, so the cast holds.
        BlockList list = (BlockList)sender;

        // Any Add or Remove that leaves exactly 25 entries restarts the counter from now, so each
        // such change pushes game over back. Every other count stops a running counter.
        if (list.Count == 25) {
            StartGameOverCounter();
        }
        else {
            if (_gameOverCountDown > 0f) {
                StopGameOverCounter();
            }
        }
    }

    void StartGameOverCounter() {
        this._gameOverCountDown = Time.time;
    }

    void StopGameOverCounter() {
        _gameOverCountDown = 0f;
    }

    /// <summary>
    /// Seconds since the counter started, or 0 when stopped; started at 12.0 and read at 12.3 gives
    /// 0.3.
    /// </summary>
    float GameOverCounterElapsed() {
        return _gameOverCountDown > 0 ? Time.time - _gameOverCountDown : 0f;
    }



    // ------------------ Shared Functions ------------------
    // Function automatically called on script initialize
    public void Start() {
        // blocksInGame stays null until Start runs, so calls that use the list need Start to have
        // run first.
        blocksInGame = new BlockList();
        blocksInGame.OnContentChanged += OnBlockListContentChanged;
    }

    public void Update() {
        float gameOverCounterElapsed = GameOverCounterElapsed();

        // Waits 0.2 s past a full board, and then only ends the game if no block is merging or
        // still Changed, so a merge that is pending or under way can free cells first.
        if (mainDirector.gameHasStarted && gameOverCounterElapsed > 0.2f) {
            if (blocksInGame.Count(b => b.Merging || b.Changed) == 0) {
                StopGameOverCounter();
                mainDirector.GameOver();
            }
        }
    }



    /*  ===================================
     * ============ Movement ===============
     * =====================================
     *  Functions that deal with block movement 
     */

    // Prepare movement
    public void PrepareMovement(SliderBlock currentBlock, Direction m_direction) {


        // saving the position before moving a block
        mainDirector.SetPositionBeforeMove(currentBlock.Position);


        // CheckRoute also sets currentFloor as a side effect; the move below reads it as the
        // destination.
        if (CheckRoute(currentBlock, m_direction) == false) {
            currentBlock.BlockObject.GetComponent<Block>().CantMoveAnimation();
        }
        else {
            // position of spawn indicator set at the moment of execution
            spawnIndicator.transform.position = currentBlock.Position;
            spawnIndicator.ShowSpawnIndicator();

            // adding health prior to movement
            currentBlock.AddHealth(); 

            blockMoveAudioSource.pitch = UnityEngine.Random.Range(.8f, 1.2f);
            blockMoveAudioSource.Play();

            // Slide time scales with distance: 3 units at .08 s per unit gives .24 s.
            float distance = Vector3.Distance(currentBlock.BlockObject.transform.position, currentFloor.transform.position);
            float movementTime = blockMovementTime * distance;


            // The floor position is evaluated now and passed by value, so later changes to
            // currentFloor do not redirect this slide.
            StartCoroutine(AnimateMove(currentBlock, currentFloor.transform.position, movementTime));
            currentBlock.BlockObject.GetComponent<Block>().StartMovementEffects(mainDirector.direction);

        }

    }



    /// <summary>
    /// Returns null when no listed block wraps this object.
    /// </summary>
    public SliderBlock GetBlock(GameObject blockObject) {
        return blocksInGame.FirstOrDefault(b => b.BlockObject == blockObject);
    }


    /// <summary>
    /// Returns the live list, not a copy; callers that change it do so through
    /// List&lt;SliderBlock&gt;, so their Add and Remove raise no OnContentChanged.
    /// </summary>
    public List<SliderBlock> GetBlocksInGame() {
        return blocksInGame;
    } 

    /// <summary>
    /// The old blocks' objects are destroyed before the list is emptied, and the given blocks are
    /// copied in; the caller's list itself is not kept.
    /// </summary>
    public void SetBlocksInGame(List<SliderBlock> blocks) {
        //kill off any existing blocks
        blocksInGame.ForEach(b =>
        {
            b.Destroy();
        });
        blocksInGame.Clear();


        blocksInGame.AddRange(blocks);
    }


    /*  ===================================
     * ============ Merging ===============
     * =====================================
     *  Functions that deal with block merging
     */


    public void EnqueueCheckConnections() {
        // Several enqueues run as separate checks, one per later HandleCheckingQueue call.
        _checkingQueue++;
    }

    void DequeueCheckConnections() {
        _checkingQueue--;
    }

    bool CheckingQueued() {
        return _checkingQueue > 0;
    }


    /// <summary>
    /// Handles at most one queued check per call, so it has to be called repeatedly to drain the
    /// count.
    /// </summary>
    public void HandleCheckingQueue() {


        //only call CheckAllConnections() when another connection is not processing
        if (!_checkingConnections && CheckingQueued()) {
            DequeueCheckConnections();
            CheckAllConnections();
        }

    }


    /// <summary>
    /// Runs synchronously: it clears old trails, searches from each Changed, non-merging block, and
    /// either starts a merge or clears that block's Changed flag.
    /// </summary>
    void CheckAllConnections() {


        _checkingConnections = true;


        // resetting trails from previous moves


        // no need to clear blocks in merging position
        blocksInGame.Where(b => !b.Merging).ToList().ForEach(b =>
        {
            // Trails are rebuilt by the search below. Blocks already merging keep theirs because
            // AnimateMerge is still walking them.
            b.Trail.Clear();
        });



        // The query is lazy, so each block is tested against Changed and Merging only when the
        // loop reaches it.
        IEnumerable<SliderBlock> blocksToCheck = blocksInGame.Where(b => b.Changed && !b.Merging);

        bool resetChanged = false;
        foreach (SliderBlock block in blocksToCheck) {

            // recheck if the block has changed
            if (!block.Changed) {
                continue;
            }

            List<SliderBlock> mergingBlocks = GetConnectedItems(block);
            resetChanged = mergingBlocks.Any();

            if (mergingBlocks.Any()) {
                // StartCoroutine runs CombineBlocks up to its first yield at once, marking the
                // whole chain Merging, so the lazy filter skips those blocks for the rest of this
                // loop.
                StartCoroutine(CombineBlocks(mergingBlocks));
            }
            else if (block != null) {
                // No group of three or more: clearing Changed lets Update treat this block as
                // settled.
                block.Changed = false;
            }

        }


        _checkingConnections = false;


    }

    /// <summary>
    /// Null is ignored; duplicates are not checked.
    /// </summary>
    public void AddBlockToList(SliderBlock m_blockToAdd) {
        if (m_blockToAdd != null) {
            blocksInGame.Add(m_blockToAdd);
        }
    }

    public void RemoveBlockFromList(SliderBlock m_blockToRemove) {
        blocksInGame.Remove(m_blockToRemove);
    }

    public bool PositionHasBlock(Vector3 position) {
        // Exact equality on positions, so the position must match a block's stored Position
        // exactly.
        return blocksInGame.Any(b => b.Position == position);
    }



    /*  ===================================
     * ============ Animations ===============
     * =====================================
     *  Function for the block animations
     */


    IEnumerator AnimateMove(SliderBlock block, Vector3 target, float duration) {

        // Moving stays true for the whole slide and is cleared only after the slide ends.
        block.Moving = true;

        // Registering with mainDirector lets other code count running coroutines by name.
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.AnimateMove);

        Vector3 origin = block.Position;
        Vector3 direction = target - origin;


        float journey = 0f;
        while (journey <= duration) {

            journey += Time.deltaTime;

            // On the last frame journey has passed duration, so percent can exceed 1. The block is
            // not snapped afterwards, and the curve value at that point sets where it rests.
            float percent = journey / duration;
            float curvePercent = movementCurve.Evaluate(percent);

            block.BlockObject.transform.position = Vector3.LerpUnclamped(origin, target, curvePercent);

            yield return null;
        }


        // Receives the full offset from start to floor, not a unit direction.
        block.BlockObject.GetComponent<Block>().MoveNudge(direction);

        mainDirector.RemoveCoroutine(coroutine);




        block.SavePositionBeforeMove();

        // Setting Changed makes the next connection check start a search from this block.
        block.Changed = true;
        block.Moving = false;

        // Notified only after Moving is cleared and the position is saved.
        mainDirector.BlockMoved();


        if (!saveDataDirector.GetVibrationMute()) {
            iOSHapticController.instance.TriggerImpactLight();
        }


        cameraDirector.Shake();

        // Pitch rises with health: health 3 gives 0.9 + 0.3 = 1.2.
        blockCollideAudioSource.pitch = .9f + (block.Health * .1f);
        blockCollideAudioSource.Play();

        GameObject mergeEffectsClone = Instantiate(mergeEffectsPrefab, block.BlockObject.transform.position, Quaternion.identity);
        mergeEffectsClone.GetComponent<MergeEffects>().InitializeMergeEffects(block.BlockObject.GetComponent<Block>().GetNextColor(), false);

    }


    /// <summary>
    /// Walks the block back along its Trail from the last entry to the first, one unit per entry,
    /// which retraces the search path to its start. A block above one that sits left of the start
    /// has trail [Right, Down]: it steps Down, then Right.
    /// </summary>
    IEnumerator AnimateMerge(SliderBlock block, float duration) {

        // mergeTime is split evenly between steps: 0.6 s over a three-entry trail gives 0.2 s per
        // step. An empty trail skips the loop, so the block stays put.
        Vector3 origin = block.BlockObject.transform.position;

        // sharing the merge speed between all blocks
        duration = duration / block.Trail.Count;


        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.AnimateMerge);

        float journey = 0f;
        // The first step uses the start curve, the last uses the finish curve and the rest use the
        // middle one. With a single step, index 0 is tested first, so the finish curve wins.
        int iterator = block.Trail.Count - 1;
        AnimationCurve curve = mergeCurveMiddle;

        while (iterator >= 0) {
            if (iterator == 0) {
                curve = mergeCurveFinish;
            }
            else if (iterator == block.Trail.Count - 1) {
                curve = mergeCurveStart;
            }
            else {
                curve = mergeCurveMiddle;
            }


            journey += Time.deltaTime;
            float percent = journey / duration;
            float curvePercent = curve.Evaluate(percent);

            // The target is recomputed from the current step's start each frame, one unit along
            // the trail direction.
            Vector3 target = GetNextTarget(origin, block.Trail[iterator], 1f);

            block.BlockObject.transform.position = Vector3.LerpUnclamped(origin, target, curvePercent);

            // When a step completes, leftover time is dropped and the next step starts exactly at
            // this target.
            if (journey >= duration) {
                journey = 0f;
                origin = target;

                iterator--;
            }


            yield return null;
        }


        mainDirector.RemoveCoroutine(coroutine);

    }




    /*  ===================================
     * ============= Combining ==============
     * =====================================
     *  Function that set up the linear combination 
     */

    IEnumerator CombineBlocks(List<SliderBlock> blocksInChain) {

        // Registered under CombineBlocks so mainDirector can track this merge until it ends.
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.CombineBlocks);


        //since I'm destroying all the blocks but one, we need to make sure the one being used as mainblock actually moved
        SliderBlock mainBlock = blocksInChain.FirstOrDefault(b => b.Changed) ?? blocksInChain.First();


        //save a reference to this so the CheckAllConnections() doesn't doesn't spam this when it's called multiple times per move
        mainBlock.Changed = true;

        //so on destory, the effect is spawned from the correct block
        mainBlock.MainMergeBlock = true;

        // Health is read once here; score, crowns and whether the main block survives all depend
        // on this value.
        int blockHealth = mainBlock.Health;
        // Captured before the animation, so the final explosion spawns where the main block stood
        // when the merge began.
        Vector3 lastActivePos = mainBlock.BlockObject.transform.position;


        // Marked before the wait, so a check that runs during it neither finds this chain again
        // nor clears its trails.
        blocksInChain.ForEach(b => b.Merging = true);

        yield return new WaitForSeconds(0.02f);


        // Play block merging animation
        foreach (SliderBlock block in blocksInChain) {
            block.Merging = true;
            StartCoroutine(AnimateMerge(block, mergeTime));
        }

        blockMergeAudioSource.pitch = UnityEngine.Random.Range(.95f, 1.05f);
        blockMergeAudioSource.Play();

        if (!saveDataDirector.GetVibrationMute()) {
            iOSHapticController.instance.TriggerNotificationSuccess();
        }


        // The count covers every AnimateMerge coroutine, not only this chain's, so chains merging
        // at the same time all wait for the slowest.
        while (mainDirector.GetRunningCoroutines(CoroutineName.AnimateMerge) > 0 || blockMergeAudioSource.isPlaying) {
            yield return null;
        }


        // return block back to normal 
        blocksInChain.ForEach(b =>
        {
            b.Merging = false;
        });



        //worth crowns / score
        int scoreToGive = 0;
        int crownsToGive = 0;


        // Score is chain size times health: four blocks of health 3 give 12.
        scoreToGive += blocksInChain.Count * blockHealth;

        // give the crown powerup when blocks of health 7 are combined
        if (blockHealth == 7) { // 8 - 1
            // Only exactly health 7 yields crowns, one per block in the chain.
            crownsToGive = blocksInChain.Count; 
        }

        // remove all other blocks except for the main one
        foreach (SliderBlock block in blocksInChain) {
            // Each Remove raises OnContentChanged, so a full board's game-over counter stops here.
            if (block != mainBlock) {
                blocksInGame.Remove(block);

                block.Destroy(); // destorying the block object
            }
        }

        mainDirector.AddScore(scoreToGive);


        // Below 7 the main block stays on the board. For 7 and above it is removed and destroyed
        // as well, with the large explosion.
        if (blockHealth < 7) {

            mainBlock.MainMergeBlock = false; // telling the block it isn't the main block anymore

            // it is not the last block to merge  
            GameObject mergeEffectsClone = Instantiate(mergeEffectsPrefab, mainBlock.BlockObject.transform.position, Quaternion.identity);
            mergeEffectsClone.GetComponent<MergeEffects>().InitializeMergeEffects(mainBlock.BlockObject.GetComponent<Block>().GetNextColor(), true);

        }
        else {


            // crownsToGive is 0 here when health is above 7.
            crownsDispenser.InitializeCrownsDispenser(mainBlock.BlockObject.transform.position, crownsToGive);


            blocksInGame.Remove(mainBlock);


            //destroy the main block too	
            mainBlock.Destroy(); // destorying the block object



            // If not, final merge effect
            Instantiate(largeExplosionEffect, lastActivePos, Quaternion.identity);

            if (!saveDataDirector.GetVibrationMute()) {
                iOSHapticController.instance.TriggerImpactHeavy();
                iOSHapticController.instance.TriggerImpactHeavy();
            }


        }

        // Unregistered before MergeFinished is called.
        mainDirector.RemoveCoroutine(coroutine);


        mainDirector.MergeFinished();


    }



    // Get surrounding blocks
    List<SliderBlock> GetSurroundingBlocks(Vector2 position) {
        // The eight neighbour cells, diagonals included, built from the configured offsets; blocks
        // match only on exact position equality.
        List<Vector2> surroundingPositions = new List<Vector2>() {
			position + offsetUp,
			position + offsetDown,
			position + offsetLeft,
			position + offsetRight,

			position + offsetUp + offsetLeft,
			position + offsetUp + offsetRight,
			position + offsetDown + offsetLeft,
			position + offsetDown + offsetRight,
		};

        return blocksInGame.Where(b => surroundingPositions.Contains(b.Position)).ToList();
    }

    /// <summary>
    /// Any other direction returns the origin. Since new Vector3(x, y) sets z to 0, the result
    /// always has z 0.
    /// </summary>
    Vector3 GetNextTarget(Vector3 origin, TrailDirection direction, float length) {
        Vector3 result;

        switch (direction) {
            case TrailDirection.Down: result = new Vector3(origin.x, origin.y - length); break;
            case TrailDirection.Up: result = new Vector3(origin.x, origin.y + length); break;
            case TrailDirection.Left: result = new Vector3(origin.x - length, origin.y); break;
            case TrailDirection.Right: result = new Vector3(origin.x + length, origin.y); break;
            default: result = origin; break;
        }

        return result;
    }


    List<SliderBlock> GetConnectedItems(SliderBlock movedBlock) {
        //these are just to make the code more readable
        List<SliderBlock> mergingBlocks;


        if (movedBlock == null) {
            return new List<SliderBlock>();
        }

        mergingBlocks = GetConnectedItems(new List<SliderBlock> { movedBlock }, movedBlock);

        // The count includes the starting block, so it plus two matching neighbours (3) is
        // returned; a pair (2) gives an empty list.
        return mergingBlocks.Count > 2 ? mergingBlocks : new List<SliderBlock>();
    }


    /// <summary>
    /// Depth-first search over the four cells one unit away in world space. The same list object is
    /// passed down and grown, so Contains acts as the visited set. The fixed order left, up, right,
    /// down decides which path, and so which trail, each block gets.
    /// </summary>
    List<SliderBlock> GetConnectedItems(List<SliderBlock> connectedItems, SliderBlock curBlock) {

        //to make the code below easier to read
        Vector3 pos = curBlock.BlockObject.transform.position;

        Vector2 leftPos = new Vector2(pos.x - 1, pos.y);
        Vector2 rightPos = new Vector2(pos.x + 1, pos.y);
        Vector2 upPos = new Vector2(pos.x, pos.y + 1);
        Vector2 downPos = new Vector2(pos.x, pos.y - 1);


        //left / start with this to get a default trail direction AND to make sure the initial item isn't counted
        SliderBlock resultLeft = CheckConnectedBlock(leftPos, Vector2.left, curBlock.Health);
        // Each block found gets its parent's trail plus one step back toward the parent: a block
        // left of the current one gets Right.
        if (resultLeft != null && !connectedItems.Contains(resultLeft)) {
            AddConnectedItem(connectedItems, resultLeft, TrailDirection.Right, curBlock.Trail);
            connectedItems = GetConnectedItems(connectedItems, resultLeft);
        }

        //up
        SliderBlock resultUp = CheckConnectedBlock(upPos, Vector2.up, curBlock.Health);
        if (resultUp != null && !connectedItems.Contains(resultUp)) {
            AddConnectedItem(connectedItems, resultUp, TrailDirection.Down, curBlock.Trail);
            connectedItems = GetConnectedItems(connectedItems, resultUp);
        }

        //right
        SliderBlock resultRight = CheckConnectedBlock(rightPos, Vector2.right, curBlock.Health);
        if (resultRight != null && !connectedItems.Contains(resultRight)) {
            AddConnectedItem(connectedItems, resultRight, TrailDirection.Left, curBlock.Trail);
            connectedItems = GetConnectedItems(connectedItems, resultRight);
        }

        //down
        SliderBlock resultDown = CheckConnectedBlock(downPos, Vector2.down, curBlock.Health);
        if (resultDown != null && !connectedItems.Contains(resultDown)) {
            AddConnectedItem(connectedItems, resultDown, TrailDirection.Up, curBlock.Trail);
            connectedItems = GetConnectedItems(connectedItems, resultDown);
        }

        return connectedItems;
    }


    SliderBlock CheckConnectedBlock(Vector2 origin, Vector2 direction, int blockHealth) {

        // OverlapPoint return a value
        Collider2D check = Physics2D.OverlapPoint(origin, sliderblockLayerMask);

        // OverlapPoint with the layer mask yields a single collider, so only one object per cell
        // is considered.
        if (check == null) {
            return null;
        }

        var block = blocksInGame.FirstOrDefault(b => b.BlockObject == check.gameObject && b.Merging == false);

        // Also clears Changed on matches already in the group, the starting block included.
        // CombineBlocks then falls back to the list's first entry, which is that starting block.
        if (block != null && block.Health == blockHealth) {
            block.Changed = false;
        }

        if (block != null && block.Health == blockHealth) {
            return block;
        }
        return null;
    }


    List<SliderBlock> AddConnectedItem(List<SliderBlock> connectedItems, SliderBlock block, TrailDirection direction, List<TrailDirection> previousDirections) {

        // The parent's entries go first and the step back goes last, so reading the trail from the
        // end retraces the path to the search start.
        block.AddTrailDirections(previousDirections);

        block.AddTrailDirection(direction);

        // Add the current block to the list
        connectedItems.Add(block);

        return connectedItems;
    }

    // Current position offset
    bool CheckRoute(SliderBlock currentBlock, Direction m_direction) {

        Vector3 direction = new Vector3(0, 0, 0);


        if (m_direction == Direction.Up) {
            direction = offsetUp;

        }
        else if (m_direction == Direction.Right) {
            direction = offsetRight;

        }
        else if (m_direction == Direction.Down) {
            direction = offsetDown;

        }
        else if (m_direction == Direction.Left) {
            direction = offsetLeft;
        }



        // ADDING BLOCK TO THE LIST
        bool foundFloor = false;
        bool foundBlock = false;

        Vector3 step = direction;


        List<GameObject> foundObjectsList = new List<GameObject>();


        // Probes offset, 2×offset, up to 5×offset: with a right offset of (1,0), x+1 through x+5.
        for (int i = 0; i < 5; i++) {


            // No layer mask here, so every collider at the point is checked for a Floor.
            Collider2D[] hitPosition = Physics2D.OverlapPointAll(currentBlock.BlockObject.transform.position + direction);

            for (int j = 0; j < hitPosition.Length; j++) {

                if (hitPosition[j].gameObject.GetComponent<Floor>() != null) {
                    foundObjectsList.Add(hitPosition[j].gameObject);
                }

            }


            direction = step + direction;

        } //for loop i

        //check the floor then the block
        if (foundObjectsList.Count == 0) {
            // No floor in any probe means nothing lies in that direction.
            return false; // getting an out of bounds ray cast
        }

        for (int k = 0; k < foundObjectsList.Count; k++) {

            // Re-probes at each floor's centre to see whether a Block sits on it.
            Collider2D[] hitPosition = Physics2D.OverlapPointAll(foundObjectsList[k].transform.position);

            for (int j = 0; j < hitPosition.Length; j++) {

                if (hitPosition[j].gameObject.GetComponent<Block>() != null) {
                    foundBlock = true;
                }
                else if (hitPosition[j].gameObject.GetComponent<Floor>() != null) {
                    //do nothing, currently floor
                    currentFloor = hitPosition[j].gameObject;
                    // currentFloor follows each floor scanned, so with no block in the way the
                    // last floor in the list remains the target.
                    foundFloor = true;
                }
            }

            //break on the first successful pass on floor + block
            if (foundBlock && foundFloor && k > 0) {
                // Floors at +1, +2 and +3 with a block on +3 give +2 as the target.
                currentFloor = foundObjectsList[k-1];
                return true;
            }
            else if (foundBlock && foundFloor && k == 0) {
                // if blocks are on the first floor
                return false;
            }

        }


        // No block on any probed floor: the slide goes to the last floor recorded above.
        return true;


    }



    // ------------------ Other Functions ------------------

    void InstantiateMultiplierEffect(Vector3 position, float multiplier) {
        // An unassigned prefab compares false, so nothing is spawned.
        if (!multiplierEffect) {
            return;
        }

        Instantiate(multiplierEffect, position, Quaternion.identity);
    }



    // In use by deal button
    public void DestroyBlock(SliderBlock block) {
        // Null is ignored. The object is destroyed first, then the removal raises
        // OnContentChanged.
        if (block == null) {
            return;
        }

        block.Destroy();
        RemoveBlockFromList(block);
    }




    public void ResetGame() {
        // Destroys each GameObject directly with Unity's Destroy rather than through the block's
        // own Destroy method.
        foreach (SliderBlock block in blocksInGame) {
            Destroy(block.BlockObject);
        }

        blocksInGame.Clear();
        StopGameOverCounter();
    }



    public void HideAllBlocks() {
        foreach (SliderBlock block in blocksInGame) {
            // Each block shrinks to 0 over 0.4 s after its own random delay; the blocks stay in
            // the list.
            StartCoroutine(AnimateScale(block.BlockObject, 1f, 0f, .4f));
        }
    }

    public void ShowAllBlocks() {
        foreach (SliderBlock block in blocksInGame) {
            // Reapplies the current theme's gradient at the block's existing health before scaling
            // it back from 0 to 1.
            block.Initialize(block.Health, themesDirector.GetCurrentTheme().BlockGradient);

            StartCoroutine(AnimateScale(block.BlockObject, 0, 1, .4f));
        }
    }

    IEnumerator AnimateScale(GameObject item, float origin, float target, float duration) {

        // A random 0–0.2 s delay staggers blocks started in the same frame.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0, .2f));


        float journey = 0f;

        while (journey <= duration) {
            journey += Time.deltaTime;

            // Clamping keeps the curve input in 0–1; only x and y scale, z stays 1.
            float percent = Mathf.Clamp01(journey / duration);
            float curvePercent = scaleCurve.Evaluate(percent);


            item.transform.localScale = Vector3.LerpUnclamped(new Vector3(origin, origin, 1f), new Vector3(target, target, 1f), curvePercent);

            yield return null;
        }

    }


    public float GetAnimationSyncTime(int m_blockHealth) {

        // Animators are indexed by health minus one, so health 1 uses index 0. normalizedTime % 1
        // keeps only the position within the current loop: 3.25 gives 0.25.
        return syncAnimators[m_blockHealth - 1].GetCurrentAnimatorStateInfo(0).normalizedTime % 1;

    }


}
