// Stand-in helper for the SDK stand-ins: runs their answers on a later frame (Host.Ticked); Host.Reset drops them.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class SdkLater
{
    static readonly List<(int frame, Action act)> queue = new List<(int, Action)>();

    static SdkLater()
    {
        Host.Ticked += dt =>
        {
            // Only what was queued before this frame; answers queued now wait for the next one.
            int now = Time.frameCount;
            var due = queue.FindAll(q => q.frame < now);
            queue.RemoveAll(q => q.frame < now);
            foreach (var q in due)
                try { q.act(); } catch (Exception e) { Debug.LogException(e); }
        };
        Host.Resetting += queue.Clear;
    }

    public static void Run(Action act) => queue.Add((Time.frameCount, act));
}
