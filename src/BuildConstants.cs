/*
 * Holds fixed build metadata for the game: version string, release type, target platform,
 * architecture and distribution, each given as a compile-time constant from enums that all start
 * with a None member.
 */
using System;
using UnityEngine;

public static class BuildConstants
{
    public enum ReleaseType
    {
        None,
        Demo,
        Dev
    }

    public enum Distribution
    {
        None,
    }

    public enum Platform
    {
        None,
        PC,
        OSX,
        Linux
    }

    public enum Architecture
    {
        None,
        Windows_x86,
        Windows_x64,
        OSX,
        Linux_Universal
    }

    /// <summary>
    /// DateTime cannot be a const, so the build date is a static readonly value built from a raw
    /// tick count.
    /// </summary>
    public static readonly DateTime buildDate = new DateTime(638551207936548383L);

    public const string version = "1.0.2";
    public const ReleaseType releaseType = ReleaseType.Dev;
    public const Platform platform = Platform.PC;
    public const Architecture architecture = Architecture.Windows_x64;
    public const Distribution distribution = Distribution.None;
}
