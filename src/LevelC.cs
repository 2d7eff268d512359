/*
 * Gathers the patrollers and current zones under the level and initializes each one, then steps
 * only the patrollers each frame; the currents act through Unity trigger callbacks.
 */
using System;
using UnityEngine;

public class LevelC : EntityC
{
    private PatrollerC[] patrols = null;

    protected override void OnPostInitialize()
    {
        base.OnPostInitialize();
        patrols = GetComponentsInChildren<PatrollerC>();
        Array.ForEach(patrols, p => p.Initialize());

        var flows = GetComponentsInChildren<FlowC>();
        Array.ForEach(flows, flow => flow.Initialize());
    }

    public void Tick()
    {
        PatrolTick();
    }

    private void PatrolTick()
    {
        if (patrols == null)
            return;

        Array.ForEach(patrols, p => p.Tick());
    }
}
