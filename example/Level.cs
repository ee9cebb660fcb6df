/*
 * Builds the playable scene in code. Build creates each object with Make, gives it colliders with
 * Box and fills in the game's components, often pointing several scripts at the same audio sources
 * and animator. Load registers Build as "Level" and steps one frame, since a requested scene is
 * only built at the end of Engine.Step. The ragdoll and decal are built inactive, so frames skip
 * them and FindObjectOfType does not return them. Program looks clip names up in Clips.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the level as the editor would: plain boxes, the fields the inspector sets, and two
/// prefabs (the ragdoll and the blood decal). Clips are blank placeholders named after their role.
/// </summary>
public static class Level {
    /// <summary>
    /// Holds the latest placeholder made for each name; a rebuild replaces each entry with a new
    /// clip rather than keeping the old one.
    /// </summary>
    public static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

    /// <summary>Registers the level as "Level" and loads it.</summary>
    public static void Load() {
        SceneManager.Register("Level", Build);
        SceneManager.LoadScene("Level");
        // LoadScene only records the name; this Step removes the unkept root objects and runs
        // Build, so the level exists before any input is read, at t = 0.02.
        Engine.Step();
    }

    public static void Build() {
        Box(Make("Floor", 10, -0.5f), 60, 1);
        // Its top is the ledge the player grabs when jumping at it.
        Box(Make("Wall", 8.5f, 2.25f), 1, 4.5f);
        // The player must crouch under it.
        Box(Make("Ceiling", 15.5f, 2.1f), 3, 1.8f);

        GameObject decal = Make("BloodDecal", 0, 0);
        decal.AddComponent<Projector>();
        decal.AddComponent<SFBloodProjector>();
        decal.SetActive(false);

        GameObject ragdoll = Make("Ragdoll", 0, 0);
        SFRobbieRagdoll ragScript = ragdoll.AddComponent<SFRobbieRagdoll>();
        GameObject torso = Make("Torso", 0, 1, ragdoll.transform);
        Box(torso, 0.8f, 1);
        ragScript.TorsoRig = torso.AddComponent<Rigidbody2D>();
        ragScript.TorsoRig.gravityScale = 4;
        ragScript.Orb = Make("RagdollOrb", 0.5f, 1, ragdoll.transform);
        ragScript.Orb.SetActive(false);
        // The decal lies outside the ragdoll, so a copy made by Instantiate keeps BloodProj on
        // this same decal rather than on a copy.
        Make("Blood", 0, 1, ragdoll.transform).AddComponent<SFBloodSpatter>().BloodProj = decal.transform;
        ragdoll.SetActive(false);

        GameObject player = Make("Player", 0, 2);
        player.layer = 8;
        SFPlayer p = player.AddComponent<SFPlayer>();
        p.Controls = player.AddComponent<SFControls>();
        // Each offset is half the height, so both boxes rest on the player's origin: standing
        // covers y 0 to 1.8, crouching 0 to 1.2. The ceiling, 1.8 high and centred at 2.1, leaves
        // y 0 to 1.2 free, which only the crouching box fits.
        p.StandCollider = Box(player, 0.9f, 1.8f, 0.9f);
        p.CrouchCollider = Box(player, 0.9f, 1.2f, 0.6f);
        p.CrouchCollider.enabled = false;
        // The player is on layer 8 and the orb on 9; the mask clears bits 8 and 9 (256 + 512 =
        // 768) and keeps every other layer.
        p.RayMask = ~(1 << 8 | 1 << 9);
        p.Rig = player.AddComponent<Rigidbody2D>();
        p.Rig.gravityScale = 4;
        p.RobbieRagdoll = ragdoll.transform;
        p.OrbDummy = Make("OrbDummy", 0.5f, 1, player.transform).transform;
        p.EyeTarget = Make("EyeTarget", 2, 1.5f, player.transform).transform;
        GameObject gfx = Make("GFX", 0, 0, player.transform);
        p.GFX = gfx.transform;
        p.Anim = gfx.AddComponent<Animator>();
        p.Eye1Center = Make("Eye1Center", 0.15f, 1.5f, gfx.transform).transform;
        p.Eye1 = Make("Eye1", 0.15f, 1.5f, gfx.transform).transform;
        p.Eye2Center = Make("Eye2Center", -0.1f, 1.5f, gfx.transform).transform;
        p.Eye2 = Make("Eye2", -0.1f, 1.5f, gfx.transform).transform;
        // These three sources are handed to SFPlayerGfx and SFPlaySound below too, so all three
        // scripts play through the same objects.
        p.Aud = Make("Aud", 0, 0, player.transform).AddComponent<AudioSource>();
        p.VoiceAud = Make("VoiceAud", 0, 0, player.transform).AddComponent<AudioSource>();
        p.BreathAud = Make("BreathAud", 0, 0, player.transform).AddComponent<AudioSource>();
        // Clip returns the clips in argument order; a single name gives a one-element array, hence
        // the [0] where one clip is wanted.
        p.LandSound = Clip("Land1", "Land2");
        p.VoiceHappy = Clip("Happy1", "Happy2");
        p.VoiceJump = Clip("Jump1", "Jump2", "Jump3");
        p.VoiceCrouchJump = Clip("CrouchJump1", "CrouchJump2");
        p.VoiceLand = Clip("VoiceLand1", "VoiceLand2");
        p.GrabSound = Clip("Grab")[0];
        SFPlayerGfx g = gfx.AddComponent<SFPlayerGfx>();
        g.StepDust1 = Make("StepDust1", 0.2f, 0, gfx.transform).AddComponent<ParticleSystem>();
        g.StepDust2 = Make("StepDust2", -0.2f, 0, gfx.transform).AddComponent<ParticleSystem>();
        g.Aud = p.Aud;
        g.VoiceAud = p.VoiceAud;
        g.BreathAud = p.BreathAud;
        g.Anim = p.Anim;
        g.StepSound = Clip("Step1", "Step2");
        g.VoiceBreaths = Clip("Breath1", "Breath2");
        SFPlaySound s = gfx.AddComponent<SFPlaySound>();
        s.Auds = p.Aud;
        s.Auds2 = p.VoiceAud;

        GameObject orb = Make("Orb", 3, 0.25f);
        orb.layer = 9;
        Box(orb, 0.5f, 0.5f);
        // The 0.5 box, centred at 0.25, rests on the floor, while the larger trigger box is what
        // the player's collider enters to pick the orb up.
        Box(orb, 1.5f, 1.5f).isTrigger = true;
        orb.AddComponent<SFOrb>().Rig = orb.AddComponent<Rigidbody2D>();

        GameObject spikes = Make("Spikes", 20, 0.5f);
        Box(spikes, 1.5f, 1).isTrigger = true;
        SFAutoSpikes trap = spikes.AddComponent<SFAutoSpikes>();
        trap.Anim = spikes.AddComponent<Animator>();
        trap.Aud = spikes.AddComponent<AudioSource>();
        trap.Sound = Clip("SpikesOut");
        trap.Aud.clip = trap.Sound[0];
        SFPlayRandomSound creak = spikes.AddComponent<SFPlayRandomSound>();
        creak.Aud = trap.Aud;
        creak.Snd = Clip("Creak1", "Creak2");
        creak.SilencePercent = 50;

        GameObject hazard = Make("Hazard", 26, 0.5f);
        Box(hazard, 1, 1).isTrigger = true;
        hazard.AddComponent<SFHazard>().RandomTorque = true;

        GameObject camera = Make("Camera", 0, 1.5f);
        camera.transform.localPosition.z = -10;
        SFCamera c = camera.AddComponent<SFCamera>();
        c.cam = camera.AddComponent<Camera>();
        c.cam.orthographicSize = 5;
        c.cam.aspect = 16f / 9;
        c.Anim = camera.AddComponent<Animator>();
        c.LevelBorders = new Vector4(-12, -2, 40, 15);
        camera.AddComponent<SFCamShake>();

        GameObject music = Make("Music", 0, 0);
        SFMusicSystem m = music.AddComponent<SFMusicSystem>();
        m.Aud = music.AddComponent<AudioSource>();
        m.LevelMusic = Clip("LevelMusic")[0];
        // Pause starts the level again.
        Make("EndLevel", 0, 0).AddComponent<SFEndLevel>().NextLevel = "Level";
    }

    /// <summary>
    /// The parent is set before localPosition, so x and y are read relative to the parent; z is
    /// always 0.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null) {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, float offsetY = 0) {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, offsetY);
        return box;
    }

    static AudioClip[] Clip(params string[] names) {
        foreach (string name in names) {
            Clips[name] = new AudioClip(name);
        }
        return names.Select(n => Clips[n]).ToArray();
    }
}
