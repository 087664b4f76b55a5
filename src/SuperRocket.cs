/*
 * Power-up that picks three random blocks and destroys each one with its own delayed rocket
 * animation. Canvas input is disabled while the rockets fly. rocketsInFlight counts the
 * outstanding sequences, and the last sequence to finish re-enables input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuperRocket : MonoBehaviour
{
    public GameObject rocket;
    
    public UIDirector uiDirector;
    
    public BlocksDirector blocksDirector;

    public AudioSource rocketAudioSource;

    private int rocketsInFlight;

    public void InitializeSuperRocket()
    {
        List<SliderBlock> possibleBlocksToBlowUp = new List<SliderBlock>();

        foreach (var sliderBlock in blocksDirector.GetBlocksInGame())
        {
            possibleBlocksToBlowUp.Add(sliderBlock);
        }
        
        // At least four blocks are needed. With three or fewer, nothing happens and input stays
        // enabled.
        if(possibleBlocksToBlowUp.Count <= 3) return;
        
        ShuffleList(possibleBlocksToBlowUp);
        
        if (possibleBlocksToBlowUp.Count > 3)
        {
            // After the shuffle, only the first three blocks are kept, which gives a random choice
            // of three.
            possibleBlocksToBlowUp.RemoveRange(3, possibleBlocksToBlowUp.Count - 3);
        }
        
        rocketsInFlight = possibleBlocksToBlowUp.Count;
        foreach (var sliderBlock in possibleBlocksToBlowUp)
        {
            StartCoroutine(RocketSequence(sliderBlock));
        }

        // Input stays disabled until the last rocket sequence finishes.
        uiDirector.DisableCanvasInput();
    }

    IEnumerator RocketSequence(SliderBlock block)
    {
        // A random 0.1 to 0.5 s delay staggers the three rockets. Each block is destroyed 1.1 s
        // after its rocket animation starts, together with a heavy haptic impact.
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        
        GameObject rocketClone = Instantiate(rocket, block.Position, gameObject.transform.rotation);
        
        rocketAudioSource.Play();
        
        rocketClone.GetComponent<Animation>().Play();

        yield return new WaitForSeconds(1.1f);
        
        iOSHapticController.instance.TriggerImpactHeavy();
        
        blocksDirector.DestroyBlock(block);
        
        Destroy(rocketClone);
        
        // The counter is decremented before the test, so input comes back only when the third
        // sequence finishes.
        if (--rocketsInFlight == 0)
        {
            uiDirector.EnableCanvasInput();
        }
    }

    void ShuffleList(List<SliderBlock> list)
    {
        // Fisher–Yates shuffle: each index i swaps with a random index from i to n-1 (the maximum
        // is exclusive), so every ordering is equally likely.
        int n = list.Count;

        for (int i = 0; i < n - 1; i++)
        {
            int r = Random.Range(i, n);
            SliderBlock t = list[i];
            list[i] = list[r];
            list[r] = t;
        }
    }
}
