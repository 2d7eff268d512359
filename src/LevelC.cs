using System;
using UnityEngine;

public class LevelC : EntityC
{
    private PatrollerC[] partrols = null;

    /// <summary>
    /// Patrollers and flows are found among children once; later-added children are not ticked.
    /// </summary>
    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        partrols = GetComponentsInChildren<PatrollerC>();
        Array.ForEach(partrols, p => p.Initialize());

        var flows = GetComponentsInChildren<FlowC>();
        Array.ForEach(flows, flow => flow.Initialize());
    }

    public void Tick()
    {
        PatrolTick();
    }

    private void PatrolTick()
    {
        if (partrols == null)
            return;

        Array.ForEach(partrols, p => p.Tick());
    }
}
