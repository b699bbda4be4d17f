/*
 * Exercises the cheat feature inside the test world in three ways: codes entered on the right
 * stick at rider select, the pause-menu cheat list, and direct ToggleCheat calls. Each test loads
 * cheat assets by path through Resources, drives the game by setting input axes and stepping
 * frames, then checks gm.cheat.enabledCheats together with what the cheat changed on the rider or
 * player. Some tests reach private effect fields by reflection to point an effect at other parts
 * or bones. Probe maps an effect's type name to a string reader, so one theory compares the
 * before, on and off states of every effect kind.
 */
using System;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

public class CheatTests : World
{
    /// <summary>
    /// Loaded again on each use; the assertions compare these with the entries of
    /// gm.cheat.enabledCheats, so loading one path twice must give equal objects.
    /// </summary>
    private CheatData LowGravity { get { return Resources.Load<CheatData>("Cheats/LowGravity"); } }

    private CheatData BigHead { get { return Resources.Load<CheatData>("Cheats/BigHead"); } }

    // The code on the right stick, each direction pushed and let go.
    private void Enter(params LookInput.DirectionState[] code)
    {
        foreach (LookInput.DirectionState d in code)
        {
            string s = d.ToString();
            // The direction's name picks the axes: for DR, no U and a leading D give vertical -1,
            // and the R gives horizontal 1; for UL, vertical 1 and horizontal -1.
            input.SetAxis("UILookVertical", s.Contains("U") ? 1 : s.StartsWith("D") ? -1 : 0);
            input.SetAxis("UILookHorizontal", s.Contains("R") ? 1 : s.Contains("L") ? -1 : 0);
            // Held for two frames, then centred for two, so a direction repeated in a code is
            // separated by a neutral stick.
            Step(2);
            input.SetAxis("UILookVertical", 0);
            input.SetAxis("UILookHorizontal", 0);
            Step(2);
        }
    }

    private Transform Head { get { return Bone("Head"); } }

    private Transform Bone(string name)
    {
        return gm.charModel.GetComponentsInChildren<Transform>().First(t => t.name == name);
    }

    [Fact]
    public void CheatCodeAtRiderSelect()
    {
        ToRiderSelect();
        Enter(LowGravity.cheatCode);
        Assert.Equal(new[] { LowGravity }, gm.cheat.enabledCheats);
        // Entering a code also gives the player the ACH_CHEATER achievement.
        SteamUserStats.GetAchievement("ACH_CHEATER", out bool cheater);
        Assert.True(cheater);

        // A second time turns it off, with no round (and no rider to change) yet.
        Enter(LowGravity.cheatCode);
        Assert.Empty(gm.cheat.enabledCheats);

        // Part of a code and a wrong step do nothing; the whole code after them works, on the rider shown.
        Enter(BigHead.cheatCode.Take(4).Append(LookInput.DirectionState.DR).ToArray());
        Assert.Empty(gm.cheat.enabledCheats);
        Enter(BigHead.cheatCode);
        // One more frame lets the head scaling on the shown rider take effect before its scale is
        // read.
        Step();
        Assert.Equal(new[] { BigHead }, gm.cheat.enabledCheats);
        Assert.Equal(2f, Head.localScale.y);
        NoErrors();
    }

    [Fact]
    public void CheatListTogglesUnlockedCheats()
    {
        StartRound(GameManager.GameMode.Career);
        gm.saver.SetCheatUnlocked(BigHead);
        gm.PauseGame();
        Step();
        CheatListScreen list = ScreenManager.Instance.Push<CheatListScreen>();
        Step();
        Transform content = list.transform.Find("Menu/View/Content");
        CheatListItem[] items = content.GetComponentsInChildren<CheatListItem>();
        // Only the unlocked cheat is listed, and Single fails if there are no items or several.
        Assert.Equal("Big Head", items.Single().GetComponentInChildren<TMPro.TMP_Text>().text);
        GameObject icon = items[0].transform.Find("EnabledIcon").gameObject;
        Assert.False(icon.activeSelf);

        // Confirm acts on the only item: the cheat and its icon change at once, while the head
        // scale needs a frame.
        Press("UIConfirm");
        Assert.Equal(new[] { BigHead }, gm.cheat.enabledCheats);
        Assert.True(icon.activeSelf);
        Step();
        Assert.Equal(2f, Head.localScale.y);
        Press("UIConfirm");
        Assert.Empty(gm.cheat.enabledCheats);
        Assert.False(icon.activeSelf);
        Assert.Null(Head.GetComponent<ChangeSizeInLateUpdate>());

        // Unlocked while the list is open; the count is checked only after the screen is closed
        // and pushed again, under the content transform found before.
        gm.saver.SetCheatUnlocked(LowGravity);
        Press("UICancel");
        Assert.False(Shown<CheatListScreen>());
        list = ScreenManager.Instance.Push<CheatListScreen>();
        Step();
        Assert.Equal(2, content.GetComponentsInChildren<CheatListItem>().Length);
        NoErrors();
    }

    [Fact]
    public void EnabledCheatsApplyToANewPlayerAndAShownRider()
    {
        ToRiderSelect();
        gm.cheat.ToggleCheat(LowGravity);
        gm.cheat.ToggleCheat(BigHead);
        Step();
        Assert.Equal(2f, Head.localScale.y);
        // Right on the menu axis for two frames moves to the next rider, noli, and the big head
        // must carry over to the model now shown.
        input.SetAxis("UIHorizontal", 1);
        Step(2);
        Assert.Equal("noli", gm.selectedCharacter.riderID);
        Assert.Equal(2f, Head.localScale.y);
        input.SetAxis("UIHorizontal", 0);

        StartRound(GameManager.GameMode.Career);
        Step();
        // Low gravity halves the default: 9.8 times 0.5 is 4.9, compared to three decimal places.
        Assert.Equal(9.8f * 0.5f, gm.mc.gravity, 3);
        Assert.Equal(2f, Head.localScale.y);
        gm.cheat.ToggleCheat(LowGravity);
        Assert.Equal(9.8f, gm.mc.gravity, 3);
        NoErrors();
    }

    // Each effect kind, in the project's cheats, on the rider of a round: what it changes, and the same value back when it is turned off.
    [Theory]
    [InlineData("LowGravity")]
    [InlineData("BigHead")]
    [InlineData("FarCamera")]
    [InlineData("GoldBody")]
    [InlineData("ChromeWheel")]
    [InlineData("GhostRider")]
    [InlineData("WideGrinds")]
    [InlineData("LoudBails")]
    [InlineData("LongNeck")]
    public void EffectChangesItsPartAndPutsItBack(string name)
    {
        StartRound(GameManager.GameMode.Career);
        CheatData cheat = Resources.Load<CheatData>("Cheats/" + name);
        // The probe is picked by the type name of the cheat's effect component, so each effect
        // kind is read the way it shows on the rider or player.
        Func<string> probe = Probe(cheat.effects.GetComponent<ICheatEffect>().GetType().Name);
        string before = probe();

        gm.cheat.ToggleCheat(cheat);
        Step();
        string on = probe();
        Assert.NotEqual(before, on);
        gm.cheat.ToggleCheat(cheat);
        Step();
        Assert.Equal(before, probe());
        NoErrors();
    }

    // The rider's parts with materials of their own each get their own back when a material cheat is turned off.
    [Fact]
    public void MaterialCheatsPutBackEachPartsOwnMaterial()
    {
        StartRound(GameManager.GameMode.Career);
        Renderer body = gm.charModel.transform.Find("Body").GetComponent<Renderer>();
        Renderer unicycle = gm.charModel.transform.Find("Unicycle").GetComponent<Renderer>();
        body.material = new Material { name = "skin" };
        unicycle.material = new Material { name = "metal" };
        // The names read back as set, without an Instance suffix, because assigning a material
        // marks the renderer as already holding its own copies.
        Func<string> looks = () => body.material.name + " " + unicycle.material.name;

        CheatData ghost = Resources.Load<CheatData>("Cheats/GhostRider");
        gm.cheat.ToggleCheat(ghost);
        // On and straight off again, with no frame in between, each part must have its own
        // material back.
        gm.cheat.ToggleCheat(ghost);
        Assert.Equal("skin metal", looks());

        // A wheel cheat whose effect names both parts.
        CheatData chrome = Resources.Load<CheatData>("Cheats/ChromeWheel");
        // Widens the wheel effect to the body as well, through its private target list, so one
        // effect covers two parts with different materials.
        typeof(CheatChangeUnicycleMaterial).GetField("targetNames", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(chrome.effects.GetComponent<CheatChangeUnicycleMaterial>(), new[] { "Body", "Unicycle" });
        gm.cheat.ToggleCheat(chrome);
        Assert.Equal("cheat-chrome cheat-chrome", looks());
        gm.cheat.ToggleCheat(chrome);
        Assert.Equal("skin metal", looks());
        NoErrors();
    }

    // A bone cheat for a bone the rider's model lacks changes nothing and turns off.
    [Fact]
    public void BoneCheatWithNoSuchBoneTurnsOff()
    {
        StartRound(GameManager.GameMode.Career);
        typeof(CheatChangeBoneSize).GetField("boneName", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(BigHead.effects.GetComponent<CheatChangeBoneSize>(), "Tail");
        gm.cheat.ToggleCheat(BigHead);
        Step();
        Assert.Equal(1f, Head.localScale.y);
        gm.cheat.ToggleCheat(BigHead);
        // Turning it off still takes it out of the enabled list, though nothing had been applied.
        Assert.Empty(gm.cheat.enabledCheats);
        NoErrors();
    }

    /// <summary>
    /// Each case returns a closure that is read later, so the same probe gives the value before,
    /// during and after the cheat; the default case covers the material effects by naming the Body
    /// and Unicycle materials.
    /// </summary>
    private Func<string> Probe(string kind)
    {
        Transform model = gm.charModel.transform;
        Func<string, Renderer> renderer = name => model.Find(name).GetComponent<Renderer>();
        switch (kind)
        {
            case "CheatChangeGravity": return () => gm.mc.gravity.ToString();
            // The bone helpers act after each frame's animation while they are there (the animation sets the bone back).
            case "CheatChangeBoneSize": return () => model.GetComponentsInChildren<ChangeSizeInLateUpdate>().Length.ToString();
            case "CheatChangeCameraSize": return () => gm.playerGO.GetComponent<CameraController>().camHeight + " " + gm.playerGO.GetComponent<CameraController>().distance;
            case "CheatChangeGrindOffset": return () => gm.mc.grindOffsetLeft + " " + gm.mc.grindOffsetRight;
            case "CheatChangeBailSFX":
                // The field is looked up once; the closure reads the name of the first bail clip
                // each time it runs.
                FieldInfo bail = typeof(PlayerSFX).GetField("sfxBail", BindingFlags.NonPublic | BindingFlags.Instance);
                return () => ((AudioClip[])bail.GetValue(gm.playerGO.GetComponent<PlayerSFX>()))[0].name;
            case "CheatOffsetBonePosition": return () => model.GetComponentsInChildren<OffsetBoneInLateUpdate>().Length.ToString();
            default: return () => renderer("Body").material.name + " " + renderer("Unicycle").material.name;
        }
    }

    [Fact]
    public void EveryCheatCanBeUnlockedAndTyped()
    {
        ToRiderSelect();
        // The career rewards and the message attachments unlock every cheat.
        FieldInfo rewards = typeof(UnlockablesController).GetField("unlockables", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (Unlockable u in ((Unlockable[])rewards.GetValue(gm.GetComponent<UnlockablesController>())).Concat(gm.sms.allMessages.Values.Select(m => m.attachment)))
            if (u != null) u.Unlock();
        Assert.All(gm.cheat.allCheats.Values, c => Assert.True(gm.saver.IsCheatUnlocked(c), c.DisplayName));

        // Each code typed at rider select turns on its own cheat.
        foreach (CheatData c in gm.cheat.allCheats.Values)
        {
            Enter(c.cheatCode);
            // Codes are typed one after another at rider select, and each must be the latest cheat
            // turned on.
            Assert.Same(c, gm.cheat.enabledCheats.Last());
        }
        // At the end every cheat must still be on: a later code that toggled an earlier cheat off
        // would leave fewer distinct entries than cheats.
        Assert.Equal(gm.cheat.allCheats.Count, gm.cheat.enabledCheats.Distinct().Count());
        NoErrors();
    }
}
