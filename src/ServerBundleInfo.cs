/*
 * Supplies ServerOptional with no bundle requirements: an empty needed-bundles string, empty
 * mandatory and optional bundle lists and an empty version map, each getter building a new
 * instance on every call.
 */
using Zentenex.Architecture.BaseClasses;
using Zentenex.Server;
using UnityEngine;

public class ServerBundleInfo : ServerOptional
{
    protected override string GetNeedBundles
    {
        get
        {
            return string.Empty;
        }
    }
    protected override string[] MandatoryBundles
    {
        get
        {
            return new string[0];
        }
    }
    protected override string[] OptionalBundles
    {
        get
        {
            return new string[0];
        }
    }

    protected override System.Collections.Generic.Dictionary<string, string> CurrentVersions
    {
        get
        {
            return new System.Collections.Generic.Dictionary<string, string> ();
        }
    }
}
