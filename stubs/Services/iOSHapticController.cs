// Stand-in for the iOS haptic feedback plug-in: nothing vibrates; each call prints one "[haptic]"
// line naming the haptic that was asked for.
public class iOSHapticController
{
    public static readonly iOSHapticController instance = new iOSHapticController();

    public void TriggerImpactHeavy()
    {
        System.Console.WriteLine("[haptic] ImpactHeavy");
    }

    public void TriggerImpactLight()
    {
        System.Console.WriteLine("[haptic] ImpactLight");
    }

    public void TriggerNotificationSuccess()
    {
        System.Console.WriteLine("[haptic] NotificationSuccess");
    }

    public void TriggerSelectionChange()
    {
        System.Console.WriteLine("[haptic] SelectionChange");
    }
}
