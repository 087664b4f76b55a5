// Stand-in for the Android installed-app check plug-in: there is no Android package manager here,
// so no app is ever present.
public static class PackageAppCheck
{
    public static bool CheckPackageAppIsPresent(string package)
    {
        return false;
    }
}
