/*
 * Drives the loaded level frame by frame, holding keys with Run or reading a value mid-frame with
 * During, and checks each job by its visible effects: animator parameters, rigidbody velocities
 * and body types, transforms, and the log lines the engine prints for sounds ("sound Source:
 * Clip") and animator triggers. Every test starts from the fresh level that LevelTest builds, so
 * held keys, saved prefs and spawned objects carry over only between the steps of one test. Many
 * asserts depend on how many frames were run, so speeds and timers in the game are tied to these
 * counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of ../shared/JOBS.md, through the level of the start.</summary>
public class JobTests : LevelTest {
    [Fact]
    public void EachSlotReadsItsKeyGamepadButtonAndAxis() {
        // With the player disabled, its Controls still update each frame, which every assert below
        // relies on.
        Player.enabled = false;
        SFControls c = Player.Controls;
        // The array index is the slot number, so keys[slot] is the key that slot must answer to.
        KeyCode[] keys = { KeyCode.A, KeyCode.D, KeyCode.Space, KeyCode.S, KeyCode.RightControl, KeyCode.UpArrow,
            KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.W, KeyCode.Escape, KeyCode.Return };
        // For each slot, the first held frame gives both held and down, a second held frame gives
        // down false, and a frame with nothing held gives up.
        for (int slot = 0; slot < 12; slot++) {
            Run(1, keys[slot]);
            Assert.True(c.CheckButton(slot) && c.CheckButtonDown(slot), "slot " + slot);
            Run(1, keys[slot]);
            Assert.False(c.CheckButtonDown(slot));
            Run(1);
            Assert.True(c.CheckButtonUp(slot) && !c.CheckButton(slot));
        }
        // The first gamepad button counts as slot 2, the same slot as Space.
        Run(1, KeyCode.JoystickButton0);
        Assert.True(c.CheckButtonDown(2));
        // Axis1 at -0.7 counts as holding slot 0, and CheckAxis returns the raw -0.7, not a
        // clamped 1.
        Engine.Axes["Axis1"] = -0.7f;
        Run(1);
        Assert.True(c.CheckButton(0));
        Assert.Equal(-0.7f, c.CheckAxis(0));
    }

    [Fact]
    public void ListensForTheKeyOrAxisThatWentDown() {
        SFControls c = Player.Controls;
        // With nothing held, both listeners report nothing: KeyCode.None and an empty string.
        Assert.Equal(KeyCode.None, During(c.CheckAnyButtonDown));
        Assert.Equal("", During(c.CheckAnyAxisDown));
        // Keys added straight to Engine.Keys stay held through the During calls, because only Run
        // clears them.
        Engine.Keys.Add(KeyCode.Tab);
        Assert.Equal(KeyCode.Tab, During(c.CheckAnyButtonDown));
        // Tab is still held but no longer new, so the listener goes quiet again.
        Assert.Equal(KeyCode.None, During(c.CheckAnyButtonDown));
        Engine.Axes["Axis2"] = 0.5f;
        // The sign of the axis is part of the answer: "+Axis2" at 0.5, then "" while it stays
        // there, then "-Axis2" once it swings to -0.5.
        Assert.Equal("+Axis2", During(c.CheckAnyAxisDown));
        Assert.Equal("", During(c.CheckAnyAxisDown));
        Engine.Axes["Axis2"] = -0.5f;
        Assert.Equal("-Axis2", During(c.CheckAnyAxisDown));
    }

    [Fact]
    public void SavedBindingsComeBackAfterARestart() {
        // Slot 2's key and slot 3's gamepad axis are changed, written out by SaveControls, then
        // read back by the new level that Restart loads.
        Player.Controls.KControls[2] = KeyCode.J;
        Player.Controls.GAControls[3] = "Axis3";
        Player.Controls.SaveControls();
        Restart();
        Assert.Equal(KeyCode.J, Player.Controls.KControls[2]);
        Assert.Equal("Axis3", Player.Controls.GAControls[3]);
    }

    [Fact]
    public void RunsToPlayerSpeedFacingTheWayAndSlowerCrouched() {
        Run(6, KeyCode.D);
        // Six frames of D are enough to reach 5 to three decimals, and GFX is mirrored to a
        // negative x scale when running left.
        Assert.Equal(5f, Player.Rig.velocity.x, 3);
        Assert.True(Player.Anim.GetBool("Running"));
        Run(1, KeyCode.A);
        Assert.True(Player.GFX.localScale.x < 0);
        Run(12, KeyCode.A, KeyCode.S);
        // Crouched running is a third of the full speed: 5 / 3 ≈ 1.667.
        Assert.Equal(-5f / 3, Player.Rig.velocity.x, 3);
    }

    [Fact]
    public void JumpsWithAVoiceAndLands() {
        Run(10, KeyCode.Space);
        Assert.True(Player.Anim.GetBool("MidAir"));
        Assert.True(Printed("sound VoiceAud: Jump"));
        // After ten frames holding Space the player is above y 2, and sixty more frames bring it
        // down with a LandSpeed of at least 0.5.
        Assert.True(Player.transform.position.y > 2);
        Run(60);
        Assert.False(Player.Anim.GetBool("MidAir"));
        Assert.True(Player.Anim.GetBool("Land"));
        Assert.True(Player.Anim.GetFloat("LandSpeed") >= 0.5f);
        Assert.True(Printed("sound Aud: Land"));
    }

    [Fact]
    public void CrouchesAndStaysCrouchedUnderALowCeiling() {
        Run(1, KeyCode.S);
        Assert.True(Player.Anim.GetBool("Crouch"));
        Assert.True(Player.CrouchCollider.enabled && !Player.StandCollider.enabled);
        // No key holds S from here on, so the Crouch asserts at x 15.5 rest on that spot keeping
        // the crouch; jumping there leaves y at 0.
        Teleport(15.5f);
        Run(2);
        Run(5, KeyCode.Space);
        Assert.True(Player.Anim.GetBool("Crouch"));
        Assert.Equal(0, Player.transform.position.y, 3);
        // At x 10 nothing keeps the crouch, so two frames are enough to stand again with the stand
        // collider back on.
        Teleport(10);
        Run(2);
        Assert.False(Player.Anim.GetBool("Crouch"));
        Assert.True(Player.StandCollider.enabled);
    }

    [Fact]
    public void StandsOnAnEdgeUntilTheCentreIsOnGround() {
        // At x 9.2 the player is on the edge with an EdgeDirection of 0; moving to x 8.5 at the
        // same height clears Edge.
        Teleport(9.2f, 4.5f);
        Run(2);
        Assert.True(Player.Anim.GetBool("Edge") && Player.Anim.GetBool("OverrideExpression"));
        Assert.Equal(0f, Player.Anim.GetFloat("EdgeDirection"));
        Teleport(8.5f, 4.5f);
        Run(1);
        Assert.False(Player.Anim.GetBool("Edge"));
    }

    [Fact]
    public void HangsOnALedgeThenDropsOrJumpsUp() {
        GrabLedge();
        // A hanging body is Kinematic and turns Dynamic again when S drops it; sixty frames let it
        // fall back before the second grab.
        Assert.Equal(RigidbodyType2D.Kinematic, Player.Rig.bodyType);
        Assert.True(Printed("sound Aud: Grab"));
        Run(1, KeyCode.S);
        Assert.False(Player.Anim.GetBool("Hang"));
        Assert.Equal(RigidbodyType2D.Dynamic, Player.Rig.bodyType);
        Run(60);
        GrabLedge();
        Run(1, KeyCode.Space);
        // A jump from the hang sets the vertical velocity to exactly 16.
        Assert.Equal(16f, Player.Rig.velocity.y);
        Run(20);
        Assert.True(Player.transform.position.y > 4.5f);
    }

    [Fact]
    public void PicksUpTheOrbAndThrowsIt() {
        SFOrb orb = Object.FindObjectOfType<SFOrb>();
        // Forty frames running right bring the player to the orb, which is parented to OrbDummy
        // when picked up.
        Run(40, KeyCode.D);
        Assert.Same(Player.OrbDummy, orb.transform.parent);
        Assert.True(Printed("sound VoiceAud: Happy"));
        Run(20);
        // Holding RightControl for sixty frames winds up the throw; the first frame after release
        // lets go and gives the orb a velocity of (15, 5).
        Run(60, KeyCode.RightControl);
        Assert.True(Player.Anim.GetBool("Throwing"));
        Run(1);
        Assert.Null(orb.transform.parent);
        Assert.Null(Player.orb);
        Assert.Equal(15f, orb.Rig.velocity.x, 3);
        Assert.Equal(5f, orb.Rig.velocity.y, 3);
    }

    [Fact]
    public void LooksAndTheCameraLeads() {
        Transform camera = Named("Camera").transform;
        // Holding up and left for thirty frames brings both parts of LookVector past 0.9 and moves
        // the camera up and left of its place at (0, 3).
        Run(30, KeyCode.UpArrow, KeyCode.LeftArrow);
        Assert.True(SFCamera.LookVector.y > 0.9f && SFCamera.LookVector.x < -0.9f);
        Assert.True(camera.position.y > 5 && camera.position.x < -2);
    }

    [Fact]
    public void GetsTiredRestsAndIsScaredNearAHazard() {
        // A hundred frames of running lifts Tired above 0.4, and twenty still frames lower it
        // again.
        Run(100, KeyCode.D);
        float tired = Player.Anim.GetFloat("Tired");
        Assert.True(tired > 0.4f);
        Run(20);
        Assert.True(Player.Anim.GetFloat("Tired") < tired);
        Vector3 lookFar = Player.LookPos;
        // After two hundred idle frames LookPos has moved; near x 23.5 the player is Scared and
        // looks straight at the Hazard object.
        Run(200);
        Assert.NotEqual(lookFar, Player.LookPos);
        Teleport(23.5f);
        Run(15);
        Assert.True(Player.Anim.GetFloat("Scared") > 0);
        Assert.Equal(Named("Hazard").transform.position, Player.LookPos);
    }

    [Fact]
    public void DiesIntoARagdollWithTheOrbAndBlood() {
        // The player runs to the orb, turns back, and dies at x 27 while holding A; Assert.False
        // works on the destroyed player because UnityEngine.Object compares false once destroyed.
        Run(40, KeyCode.D);
        Run(15, KeyCode.A);
        Teleport(27);
        Run(1, KeyCode.A);
        Assert.False(Player);
        SFRobbieRagdoll ragdoll = Object.FindObjectOfType<SFRobbieRagdoll>();
        // The ragdoll keeps the facing and the orb: the torso moves at -10 in x, the scale is
        // mirrored to -1, and the orb on it is active.
        Assert.Equal(-10f, ragdoll.TorsoRig.velocity.x, 3);
        Assert.Equal(-1f, ragdoll.transform.localScale.x);
        Assert.True(ragdoll.Orb.activeSelf);
        Run(60);
        // After sixty frames there is exactly one blood decal, and the camera has moved to within
        // 1 of the torso in x.
        Assert.Single(Object.FindObjectsOfType<SFBloodProjector>());
        Assert.InRange(Named("Camera").transform.position.x - ragdoll.TorsoRig.transform.position.x, -1, 1);
    }

    [Fact]
    public void PauseFadesOutAndLoadsTheLevelAgainKeepingBlood() {
        // The ragdoll is spawned only so that a blood decal exists before the level is reloaded.
        Object.Instantiate(Player.RobbieRagdoll, new Vector3(2, 0), Quaternion.identity);
        Run(1, KeyCode.Escape);
        Assert.True(Printed("trigger Camera: FadeOut"));
        // The old player is still there after 45 frames of fading, but after 10 more it is
        // destroyed and a new SFPlayer exists, while the one blood decal survives the reload.
        Run(45);
        Assert.True(Player);
        Run(10);
        Assert.False(Player);
        Assert.NotNull(Object.FindObjectOfType<SFPlayer>());
        Assert.Single(Object.FindObjectsOfType<SFBloodProjector>());
    }

    [Fact]
    public void TheLevelMusicPlays() {
        AudioSource music = Object.FindObjectOfType<SFMusicSystem>().Aud;
        Assert.True(music.isPlaying);
        Assert.Equal("LevelMusic", music.clip.name);
    }

    [Fact]
    public void CameraFadesInFollowsAndShakes() {
        Transform camera = Named("Camera").transform;
        // The FadeIn trigger was already printed during the first frame run by Restart.
        Assert.True(Printed("trigger Camera: FadeIn"));
        Run(30);
        Assert.Equal(new Vector3(0, 3, -10), camera.position);
        Run(60, KeyCode.D);
        Run(30);
        // A precision of 1 makes Assert.Equal round both x values to one decimal place, so the
        // camera only has to follow to about 0.1.
        Assert.Equal(Player.transform.position.x, camera.position.x, 1);
        Vector3 still = camera.position;
        Named("Camera").SendMessage("CamShake", 1f);
        Run(1);
        Assert.NotEqual(still, camera.position);
        // Twenty-five frames after a shake of 1, Shake has fallen to 0.5.
        Run(24);
        Assert.Equal(0.5f, SFCamera.Shake, 3);
    }

    [Fact]
    public void SpikesFireRetractAndWaitFourSeconds() {
        Animator spikes = Named("Spikes").GetComponent<Animator>();
        // Standing at x 20 fires the spikes in one frame; they retract within a hundred frames,
        // stay down for ninety more, and are active again fifteen frames later.
        Teleport(20);
        Run(1);
        Assert.True(spikes.GetBool("Active"));
        Assert.True(Printed("sound Spikes: SpikesOut"));
        Run(100);
        Assert.False(spikes.GetBool("Active"));
        Run(90);
        Assert.False(spikes.GetBool("Active"));
        Run(15);
        Assert.True(spikes.GetBool("Active"));
    }

    [Fact]
    public void BloodSpatterSpawnsOneDecalNearby() {
        // Two frames after a ragdoll is spawned at (2, 0), Single fails unless exactly one decal
        // exists; the decal lies within 2 of (2, 1) on each axis, with a size from 0.5 to 1 and a
        // z angle from 0 to 359.
        Object.Instantiate(Player.RobbieRagdoll, new Vector3(2, 0), Quaternion.identity);
        Run(2);
        SFBloodProjector decal = Object.FindObjectsOfType<SFBloodProjector>().Single();
        Vector3 offset = decal.transform.position - new Vector3(2, 1);
        Assert.True(Mathf.Abs(offset.x) <= 2 && Mathf.Abs(offset.y) <= 2 && Mathf.Abs(offset.z) <= 2);
        float size = decal.GetComponent<Projector>().orthographicSize;
        Assert.True(size >= 0.5f && size <= 1);
        Assert.InRange(decal.transform.eulerAngles.z, 0, 359);
    }

    [Fact]
    public void AnimationEventsPuffDustAndPlaySounds() {
        GameObject gfx = Named("GFX");
        SFPlayerGfx g = gfx.GetComponent<SFPlayerGfx>();
        // The animation events are sent straight to GFX, so no animation has to run: each step
        // event puffs eight particles and exactly two Step sound lines appear.
        gfx.SendMessage("Step1");
        gfx.SendMessage("Step2");
        gfx.SendMessage("Land");
        Assert.Equal(8, g.StepDust1.particleCount);
        Assert.Equal(8, g.StepDust2.particleCount);
        Assert.Equal(2, Engine.Printed.Count(l => l.StartsWith("sound Aud: Step")));
        gfx.SendMessage("BreatheSound");
        Assert.True(Printed("sound BreathAud: Breath"));
        gfx.SendMessage("AnimPlaySound", Level.Clips["Grab"]);
        gfx.SendMessage("AnimPlaySound2", Level.Clips["Happy1"]);
        Assert.True(Printed("sound Aud: Grab") && Printed("sound VoiceAud: Happy1"));
        // The number of creaks in a hundred random tries only has to fall between 30 and 70.
        for (int i = 0; i < 100; i++) {
            Named("Spikes").SendMessage("PlayRandomSound");
        }
        Assert.InRange(Engine.Printed.Count(l => l.StartsWith("sound Spikes: Creak")), 30, 70);
    }
}
