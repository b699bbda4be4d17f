/*
 * Checks that a Resources rider's stats reach the movement controller's modifiers in a free round
 * started with that rider.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The data in Resources, used by the real classes.
public class DataTests : World
{
    [Fact]
    public void RiderStatsReachTheRidersMovement()
    {
        CharacterData rider = Resources.Load<CharacterData>("Riders/RiderB");
        StartRound(GameManager.GameMode.Free, rider: "Riders/RiderB");
        Assert.Equal(rider.stats.jump / 10f, Field<float>(gm.mc, "jumpStatModifier"), 4);
        // Only speed gets an extra 1.5: a speed stat of 6 gives 6 / 10 * 1.5 = 0.9.
        Assert.Equal(rider.stats.speed / 10f * 1.5f, Field<float>(gm.mc, "speedStatModifier"), 4);
        Assert.Equal(rider.stats.grind / 10f, Field<float>(gm.mc, "grindStatModifier"), 4);
        NoErrors();
    }
}
