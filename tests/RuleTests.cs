/*
 * Checks the finer rules that the jobs rest on: axis thresholds and sides in the controls,
 * defaults kept when prefs are loaded, jump heights, a short throw press, the floor of LandSpeed,
 * the cap on Tired, the camera border, shake replacement and the extremes of a random sound. Each
 * test starts from the fresh level that LevelTest builds and drives it with Run or During.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on, related cases grouped.</summary>
public class RuleTests : LevelTest {
    [Fact]
    public void Controls_AxisSlotsFireOnCrossingsAndReadOnlyTheirSide() {
        Player.enabled = false;
        SFControls c = Player.Controls;
        // A push of 0.2 is not enough to count as down, while 0.5 counts once; on the way back
        // 0.05 does not release, but 0 does, so pressing and letting go use different thresholds.
        Engine.Axes["Axis2"] = 0.2f;
        Assert.False(During(() => c.CheckButtonDown(3)));
        Engine.Axes["Axis2"] = 0.5f;
        Assert.True(During(() => c.CheckButtonDown(3)));
        Assert.False(During(() => c.CheckButtonDown(3)));
        Engine.Axes["Axis2"] = 0.05f;
        Assert.False(During(() => c.CheckButtonUp(3)));
        Engine.Axes["Axis2"] = 0;
        Assert.True(During(() => c.CheckButtonUp(3)));
        Engine.Axes["Axis1"] = 0.5f;
        Run(1, KeyCode.JoystickButton0);
        // Slot 1 reads only the positive side of Axis1 and slot 0 only the negative side; slot 2
        // reads 0 even though its gamepad button is held.
        Assert.Equal(0.5f, c.CheckAxis(1));
        Assert.Equal(0, c.CheckAxis(0));
        Assert.Equal(0, c.CheckAxis(2));
        // The axis name is matched case by case, so "axis1" is not found and gives -1.
        Assert.Equal(-1, c.FindAxisId("axis1"));
    }

    [Fact]
    public void Controls_LoadKeepsTheDefaultOfAKeyNeverSaved() {
        // Only slot 2 is in the prefs, so slot 0 keeps its default A and gamepad slot 1 keeps
        // Axis1 after the load.
        PlayerPrefs.SetInt("KControls2", (int)KeyCode.J);
        PlayerPrefs.Save();
        Restart();
        Assert.Equal(KeyCode.J, Player.Controls.KControls[2]);
        Assert.Equal(KeyCode.A, Player.Controls.KControls[0]);
        Assert.Equal("Axis1", Player.Controls.GAControls[1]);
    }

    [Fact]
    public void Player_TappedJumpIsLowerThanHeldAndCrouchedIsHigher() {
        float tapped = Peak(1), held = Peak(10), crouched = Peak(10, KeyCode.S);
        Assert.True(tapped < held && held < crouched, $"{tapped} {held} {crouched}");
        Assert.True(Printed("sound VoiceAud: CrouchJump"));
    }

    /// <summary>
    /// Two frames with the extra keys held let the player settle; then Space is held for the first
    /// hold frames, and the highest y over eighty frames is the result.
    /// </summary>
    float Peak(int hold, params KeyCode[] also) {
        Run(2, also);
        float peak = 0;
        for (int i = 0; i < 80; i++) {
            Run(1, i < hold ? also.Append(KeyCode.Space).ToArray() : also);
            peak = Mathf.Max(peak, Player.transform.position.y);
        }
        return peak;
    }

    [Fact]
    public void Player_ThrowLetGoWithinATenthOfASecondKeepsTheOrb() {
        Run(40, KeyCode.D);
        // Letting go of the throw after four frames keeps the orb and never starts Throwing or
        // Thrown.
        Run(4, KeyCode.RightControl);
        Run(1);
        Assert.True(Player.orb);
        Assert.False(Player.Anim.GetBool("Throwing") || Player.Anim.GetBool("Thrown"));
    }

    [Fact]
    public void Player_LongFallLandsAtTheSlowestLandSpeedWithFullVoice() {
        // A fall from y 14 lands at exactly 0.5, the lowest LandSpeed, and the VoiceLand line ends
        // with " 1".
        Teleport(0, 14);
        Run(80);
        Assert.Equal(0.5f, Player.Anim.GetFloat("LandSpeed"));
        Assert.Contains(Engine.Printed, l => l.StartsWith("sound VoiceAud: VoiceLand") && l.EndsWith(" 1"));
    }

    [Fact]
    public void Player_TiredStopsAtSix() {
        // Thirteen hundred frames of running take Tired to exactly 6 and no further.
        Run(1300, KeyCode.D);
        Assert.Equal(6f, Player.Anim.GetFloat("Tired"));
    }

    [Fact]
    public void Camera_ViewEdgeStopsAtTheBorderAndShakeIsOverwritten() {
        GameObject camera = Named("Camera");
        Teleport(39);
        Run(60);
        // 40 - 5 * 16 / 9 ≈ 31.111, so the camera stops where its view edge, 8.889 from the
        // centre, meets x 40.
        Assert.Equal(40 - 5 * 16f / 9, camera.transform.position.x, 3);
        camera.SendMessage("CamShake", 2f);
        // A later, smaller shake replaces the earlier one; Shake does not keep the larger value.
        camera.SendMessage("CamShake", 0.5f);
        Assert.Equal(0.5f, SFCamera.Shake);
    }

    [Fact]
    public void RandomSound_SilencePercentOf100NeverPlaysAndANegativeOneAlways() {
        GameObject spikes = Named("Spikes");
        spikes.GetComponent<SFPlayRandomSound>().SilencePercent = 100;
        for (int i = 0; i < 100; i++) {
            spikes.SendMessage("PlayRandomSound");
        }
        Assert.False(Printed("sound Spikes: Creak"));
        // A SilencePercent of -1 makes all 100 calls play a creak.
        spikes.GetComponent<SFPlayRandomSound>().SilencePercent = -1;
        for (int i = 0; i < 100; i++) {
            spikes.SendMessage("PlayRandomSound");
        }
        Assert.Equal(100, Engine.Printed.Count(l => l.StartsWith("sound Spikes: Creak")));
    }
}
