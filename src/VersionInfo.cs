/*
 * Holds the app's version parts; ToString turns major 1, minor 2, patch 3, build 45 and tag beta
 * into "1.2.3 (45 beta)".
 */
using UnityEngine;

/// <summary>
/// Platform independent contract used to expose
/// the current App Version.
/// </summary>
public class VersionInfo
{
    public int major;
    public int minor;
    public int patch;
    public int build;
    public string tag;

    public override string ToString()
    {
        return string.Format("{0}.{1}.{2} ({3} {4})", major, minor, patch, build, tag);
    }
}
