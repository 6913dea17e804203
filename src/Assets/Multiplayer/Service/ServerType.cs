/*
 * Server choices, marked as flags, with implicit values Local 0, Test 1 and Prod 2.
 */
using System;

namespace Assets.Multiplayer.Service
{
    [Flags]
    public enum ServerType
    {
        Local,
        Test,
        Prod
    }
}
