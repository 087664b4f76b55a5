/*
 * Plain object wrapping one block GameObject. It tracks health, allowed move directions, a trail
 * and moving and merging state, and forwards state changes to the object's Block component. The
 * Moving and Merging setters act only on a real change, so the Block's start or stop method is
 * called once per transition. Initialize must run after BlockObject is set, because it reads the
 * position and the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SliderBlock {

    /// <summary>
    /// A block may move in all four directions until SetAllowedDirections narrows this.
    /// </summary>
    private List<Direction> _allowedDirections = new List<Direction>
    {
        Direction.Down,
        Direction.Up,
        Direction.Left,
        Direction.Right
    }; 
    private bool _moving;
    private bool _merging;
    private Vector3 _positionBeforeMove;
    private Gradient _currentBlockGradient;

    public GameObject BlockObject { get; set; }
    public int Health { get; private set; }
    public List<TrailDirection> Trail { get; private set; }
    public bool Changed { get; set; }
    public bool MainMergeBlock { get; set; }
    
    public bool Moving 
    {
        get
        {
            return _moving;
        }

        set
        {
            // Setting the same value again does nothing, so Block.StartMoving is not repeated.
            if (_moving == value)
            {
                return;
            }

            _moving = value;

            if (_moving)
            {
                StartMoving();
            }
            else
            {
                StopMoving();
            }
        }
    }

    public bool Merging
    {
        get
        {
            return _merging;
        }

        set
        {
            if (_merging == value)
            {
                return;
            }

            _merging = value;

            if (_merging)
            {
                StartMerging();
            }
            else
            {
                StopMerging();
            }
        }
    }

    /// <summary>
    /// Falls back to the zero vector when no object is attached.
    /// </summary>
    public Vector3 Position => BlockObject != null ? BlockObject.transform.position : new Vector3();

    private void StartMoving()
    {
        BlockObject.GetComponent<Block>().StartMoving();
    }

    private void StopMoving()
    {
        BlockObject.GetComponent<Block>().StopMoving();
    }

    private void StartMerging()
    {
        // MainMergeBlock must be set before Merging becomes true; only then does the block gain a
        // health point before the Block component is told.
        if (MainMergeBlock)
        {
            AddHealth();
        }

        BlockObject.GetComponent<Block>().StartMerging(MainMergeBlock);
    }

    private void StopMerging()
    {
        BlockObject.GetComponent<Block>().StopMerging(MainMergeBlock);
    }

    public void SavePositionBeforeMove()
    {
        _positionBeforeMove = Position;
    }

    public Vector3 GetPositionBeforeMove()
    {
        return _positionBeforeMove;
    }

    public void SetAllowedDirections(IEnumerable<Direction> directions)
    {
        // Copies into a new list, so later edits to the caller's collection do not change this
        // block.
        _allowedDirections = directions.ToList();
    }

    public List<Direction> GetAllowedDirections()
    {
        // Returns the live list, not a copy.
        return _allowedDirections;
    }

    public void AllowAllDirections()
    {
        _allowedDirections = new List<Direction> { Direction.Down, Direction.Up, Direction.Left, Direction.Right };
    }
    
    public bool IsAllowedDirection(Direction direction)
    {
        return _allowedDirections.Contains(direction);
    }

    public void AddHealth()
    {
        Block block = BlockObject.GetComponent<Block>();

        // Health is capped at 7: a block at 6 rises to 7 and repaints with its gradient, while a
        // block at 7 stays unchanged.
        if (Health < 7)
        {
            Health++;
            block.UpdateHealth(Health, _currentBlockGradient);
        }
    }

    public void Initialize(int health, Gradient gradient)
    {
        // Records the starting position first, so GetPositionBeforeMove is valid before any move.
        SavePositionBeforeMove();
        Block block = BlockObject.GetComponent<Block>();
        Health = health;
        block.InitializeBlock(health, gradient); 
        _currentBlockGradient = gradient;
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(BlockObject);
    }

    public void DestroyWithEffect(GameObject effect)
    {
        // Unity's bool conversion skips a missing or destroyed effect; the effect spawns at the
        // block's position before the object is destroyed.
        if (effect)
        {
            UnityEngine.Object.Instantiate(effect, Position, Quaternion.identity);
        }
        
        Destroy();
    }

    public void AddTrailDirection(TrailDirection direction)
    {
        Trail.Add(direction);
    }

    public void AddTrailDirections(IEnumerable<TrailDirection> directions)
    {
        Trail.AddRange(directions);
    }

    public SliderBlock()
    {
        // Trail must exist before AddTrailDirection or AddTrailDirections is called.
        Trail = new List<TrailDirection>();
    }
}
