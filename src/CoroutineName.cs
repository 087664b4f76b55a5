/// <summary>
/// Names of the coroutines MainDirector keeps count of; All counts every one of them.
/// </summary>
public enum CoroutineName
{
    All,
    AnimateMove,
    StartRoutine,
    Loading,
    AnimateMerge,
    CombineBlocks,
    AnimateScale,
    DimIn,
    DimOut
}
