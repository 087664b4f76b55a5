/*
 * Spawns blocks onto free floor tiles, picks their health and plays a scale-in animation with a
 * particle effect. A floor counts as free when no collider at its position carries a Block
 * component. A spawn that creates a block ends in mainDirector.SpawningFinished: at once when the
 * animation is skipped, or when AnimateScale completes. Random health values are kept in
 * previouslySpawned across calls, so that two equal values in a row can be rerolled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnerDirector : MonoBehaviour
{
    public MainDirector mainDirector;

    public BlocksDirector blocksDirector;

    public SaveDataDirector saveDataDirector;

    public ThemesDirector themesDirector;

    public GameObject blockPrefab;

    public AnimationCurve spawningCurve;

    public AudioSource spawnAudioSource;

    public GameObject[] floors;

    public GameObject particleSpawn;

    List<int> previouslySpawned = new List<int>();

    /// <summary>
    /// Returns null when a given position already holds a block, or when no floor is free. A given
    /// position is used even if it is not a floor, as long as some floor is free. Otherwise a
    /// random free floor is picked.
    /// </summary>
    public SliderBlock SpawnBlock(int health, bool hasRandomHealth, Vector3? pos = null, bool skipAnimation = false)
    {
        // if supposed to spawn and there's a block already
        if (pos.HasValue && mainDirector.PositionHasBlock(pos.Value)) return null;

        SliderBlock sliderBlock = null;

        var freeFloors = GetFreeFloors();

        if (freeFloors.Any())
        {
            var position = pos.HasValue ? pos.Value : freeFloors[Random.Range(0, freeFloors.Count)].transform.position;
            
            GameObject block = Instantiate(blockPrefab, position, gameObject.transform.rotation);
            
            sliderBlock = new SliderBlock {BlockObject = block, Changed = true};

            // Health from 1 to 7 is used as given. Anything else becomes Random.Range(1, 7), which
            // yields 1 to 6 because the integer maximum is exclusive. For example, health 0 gives
            // a random value from 1 to 6, and health 7 stays 7.
            int value = (health >= 1 && health <= 7) ? health : Random.Range(1, 7);
            
            // Random spawn values are tracked in pairs. When the second of a pair matches the
            // first, it is rerolled, and the list is cleared after every pair.
            if (hasRandomHealth)
            {
                previouslySpawned.Add(value);
            }
            
            // Example: the first random spawn adds 3, so the count is 1 and nothing is checked.
            // The second adds 3 again, so the count is 2 and the values match. The value is
            // rerolled to something other than 3 in the range 1 to 5, and the list is cleared,
            // ready for the next pair.
            if (previouslySpawned.Count > 1 && hasRandomHealth)
            {
            	if (previouslySpawned[0] == previouslySpawned[1])
                {
                    value = GetPseudoRandomHealth();
                }
                
                previouslySpawned.Clear();
            }
            
            Gradient blockGradient = themesDirector.GetCurrentTheme().BlockGradient;
            
            sliderBlock.Initialize(value, blockGradient);

            if (!skipAnimation)
            {
                // The block's parent scales from 0 up to its prefab scale over 0.4 s; the particle
                // effect spawns at the block.
                StartCoroutine(AnimateScale(block.GetComponent<Block>().blockParent, 0f,
                    block.GetComponent<Block>().blockParent.transform.localScale.x, 0.4f));
                    
                Instantiate(particleSpawn, block.transform.position, block.transform.rotation);
            }
            else
            {
                mainDirector.SpawningFinished();
            }
        }

        return sliderBlock;
    }

    public bool HasAvailableFloors()
    {
        return GetFreeFloors().Any();
    }


    /// <summary>
    /// Rerolls with Random.Range(1, 6), which gives 1 to 5, until the result differs from the first
    /// value of the pair. If the first value is 6, the first roll always exits.
    /// </summary>
    int GetPseudoRandomHealth()
    {
        int firstBlockHealth = previouslySpawned[0];

        int pseudoRandomHealth = firstBlockHealth;
        
        while (pseudoRandomHealth == firstBlockHealth) pseudoRandomHealth = Random.Range(1, 6);
        
        return pseudoRandomHealth;
    }

    /// <summary>
    /// The coroutine registers with mainDirector while it runs and removes itself just before
    /// reporting the spawn finished.
    /// </summary>
    IEnumerator AnimateScale(GameObject item, float origin, float target, float duration)
    {
        CoroutineItem coroutine = mainDirector.AddCoroutine(CoroutineName.AnimateScale);

        if (!saveDataDirector.GetVibrationMute())
        {
        }

        float journey = 0f;

        // Percent is clamped, so the frame on which journey passes duration still applies curve(1)
        // before the loop exits. LerpUnclamped lets the curve overshoot the target scale, and z is
        // kept at 1.
        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;
            float percent = Mathf.Clamp01(journey / duration);
                        
            // here you will set your new curve position
            float curvePercent = spawningCurve.Evaluate(percent);

            item.transform.localScale =
                Vector3.LerpUnclamped(new Vector3(origin, origin, 1), new Vector3(target, target, 1), curvePercent);

            
            // continue
            yield return null;
        }

        mainDirector.RemoveCoroutine(coroutine);
        
        mainDirector.SpawningFinished();
    }

    public void PlaySpawnAudio()
    {    	
    	StartCoroutine(DelayedAudio());
    }
    
    IEnumerator DelayedAudio()
    {
        // After a 0.1 s delay, each play gets a random pitch between 0.9 and 1.1.
        yield return new WaitForSeconds(0.1f);
        
        spawnAudioSource.pitch = Random.Range(0.9f, 1.1f);

        spawnAudioSource.Play();
    }

    List<GameObject> GetFreeFloors()
    {
        List<GameObject> freeFloors = new List<GameObject>();

        for (int i = 0; i < floors.Length; i++)
        {
            var hasBlock = false;
            
            // Every collider at the floor's centre point is checked; any one with a Block
            // component marks the floor as taken.
            Collider2D[] hit = Physics2D.OverlapPointAll(floors[i].transform.position);
        
            foreach (Collider2D col in hit)
            {
                if (col.gameObject.GetComponent<Block>())
                {
                    hasBlock = true;
                }
            }
            
            if (!hasBlock)
            {
                freeFloors.Add(floors[i]);   
            }
        }

        return freeFloors;
    }
}
