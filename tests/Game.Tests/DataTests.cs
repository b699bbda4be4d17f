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
    private static float Field(object target, string name)
    {
        return (float)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    private static T Make<T>(string name, string values) where T : Component
    {
        T c = new GameObject(name, typeof(T)).GetComponent<T>();
        using (JsonDocument doc = JsonDocument.Parse(values)) Prefabs.Apply(c, doc.RootElement);
        return c;
    }

    [Fact]
    public void RiderStatsAndACheatReachTheRidersMovement()
    {
        CharacterData rider = Resources.Load<CharacterData>("Riders/RiderB");
        StartRound(GameManager.GameMode.Free, rider: "Riders/RiderB");
        Assert.Equal(rider.stats.jump / 10f, Field(gm.mc, "jumpStatModifier"), 4);
        Assert.Equal(rider.stats.speed / 10f * 1.5f, Field(gm.mc, "speedStatModifier"), 4);
        Assert.Equal(rider.stats.grind / 10f, Field(gm.mc, "grindStatModifier"), 4);

        // The cheats load from Resources/Cheats by Id; low gravity halves the rider's gravity and gives it back.
        CheatController cheats = gm.GetComponent<CheatController>();
        Assert.Equal(Enumerable.Range(1, 9), cheats.allCheats.Keys.OrderBy(k => k));
        float gravity = gm.mc.gravity;
        cheats.ToggleCheat(cheats.allCheats[1]);
        Assert.Equal(gravity * 0.5f, gm.mc.gravity, 4);
        cheats.ToggleCheat(cheats.allCheats[1]);
        Assert.Equal(gravity, gm.mc.gravity, 4);
        NoErrors();
    }

    [Fact]
    public void LevelGoalsLoadThroughGoalController()
    {
        Level water = Resources.Load<Level>("Levels/Water");
        gm.LoadGame();
        gm.SetCharacter(Resources.Load<CharacterData>("Riders/RiderA"));
        gm.saver.CurrentRiderData.levels["water"].goalsComplete.Add(water.Goals[0].goalID);
        List<Goal> loaded = null;
        System.Action<List<Goal>> heard = g => loaded = g;
        GoalController.onLoadGoals += heard;
        gm.gc.LoadGoals(water);
        GoalController.onLoadGoals -= heard;
        // Every goal of the level but the one already done.
        Assert.Equal(water.Goals.Length - 1, gm.gc.activeGoals.Count);
        Assert.False(gm.gc.IsGoalActive(water.Goals[0].goalID));
        Assert.True(gm.gc.IsGoalActive(water.Goals[1].goalID));
        Assert.Same(gm.gc.activeGoals, loaded);
        NoErrors();
    }

    [Fact]
    public void TriggerFireReachesTutorialGate()
    {
        SpawnPoint restart = new GameObject("Restart_Start", typeof(SpawnPoint)).GetComponent<SpawnPoint>();
        TutorialGate gate = Make<TutorialGate>("Gate", "{\"triggerID\": \"grind\", \"numRequired\": 2, \"checkpoint\": \"@Checkpoint\", \"children\": [{\"name\": \"Checkpoint\", \"position\": [5, 0, 7]}]}");
        Trigger grind = Make<Trigger>("Grind1", "{\"triggerID\": \"grind1\"}");
        Trigger coast = Make<Trigger>("Coast1", "{\"triggerID\": \"coast1\"}");
        grind.Fire();
        coast.Fire();
        Step();
        Assert.True(gate != null);
        grind.Fire();
        Step();
        // Two "grind" triggers open the gate: the restart point moves to its checkpoint.
        Assert.True(gate == null);
        Assert.Equal(new Vector3(5, 0, 7), restart.transform.position);
        NoErrors();
    }

    [Fact]
    public void VolumeSurvivesDecibelsToLinearAndBack()
    {
        foreach (float db in new[] { 0f, -6f, -20f, -45.5f, -80f })
            Assert.Equal(db, AudioConversionUtilities.linearToDecibel(AudioConversionUtilities.dbtoLinear(db)), 3);
        Assert.Equal(0.1f, AudioConversionUtilities.dbtoLinear(-20f), 5);
        Assert.Equal(-80f, AudioConversionUtilities.linearToDecibel(0f));
    }
}
