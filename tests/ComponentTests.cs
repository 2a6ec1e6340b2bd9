/*
 * Drives single game components through their public entries, or through fields set with
 * Engine.SetField, and reads back their effects after Engine.Frame, Frames or Seconds. Each test
 * starts from Engine.Reset with a new save folder, or from Play.Boot. Objects come from Place,
 * which adds the component to a new GameObject. EndScreen builds the managers an end screen clears
 * before it builds the screen itself, so the scene-change test can check that they are gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Components that a scene or prefab places, run through their own entries.</summary>
public class ComponentTests
{
    /// <summary>
    /// A null name falls back to the type name, so Place&lt;PropManager&gt;() gives an object
    /// called PropManager.
    /// </summary>
    static T Place<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>An end screen with the battle and prop managers (and a bare player) it clears.</summary>
    static T EndScreen<T>() where T : Component
    {
        var body = new GameObject("player");
        // The player is a bare PlayerManager that holds only a transform and an IDAgent on its own
        // object. Nothing else of a player is set up.
        Place<BattleManagers>().player = new PlayerManager { _transform = body.transform, _idAgent = body.AddComponent<IDAgent>() };
        Place<PropManager>();
        return Place<T>();
    }

    [Fact]
    public void FpsDisplayReportsFrameTimeAndRateEvenWhilePaused()
    {
        Engine.Reset(Play.NewSaveFolder());
        Place<FPSDisplay>();
        // With time scale 0 the label must still follow real frame time. 120 frames at 60 per
        // second give 1000/60 ≈ 16.7 ms per frame, shown as 60 fps.
        Time.timeScale = 0;
        Engine.Frames(120);
        Assert.Equal("16.7 ms (60 fps)", GUI.labels.Last());
    }

    [Fact]
    public void ClockShowsTheHourAndMinuteInItsDigits()
    {
        Engine.Reset(Play.NewSaveFolder());
        var clock = Place<horologeObj>();
        // Six digit renderers are handed over, but only the first four are checked: hours, then
        // minutes.
        var digits = Enumerable.Range(0, 6).Select(i => new GameObject("digit" + i).AddComponent<SpriteRenderer>()).ToList();
        Engine.SetField(clock, "imgList", digits);
        // The sprites are loaded in order 0 to 9, so each sprite's name is its digit and the four
        // names join to a string such as "0930".
        Engine.SetField(clock, "timeSpr", Enumerable.Range(0, 10).Select(i => Resources.Load<Sprite>("Image/time/" + i)).ToList());

        // The time is read before and after the frame, so the check still passes if the minute
        // turns over during it.
        var before = DateTime.Now.ToString("HHmm");
        Engine.Frame();
        var shown = string.Concat(digits.Take(4).Select(d => d.sprite.name));
        Assert.Contains(shown, new[] { before, DateTime.Now.ToString("HHmm") });
    }

    [Fact]
    public void StickBaseMovesToTheTouchAndEndingStopsTheStick()
    {
        Engine.Reset(Play.NewSaveFolder());
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var touch = Place<ButtonExtension>("touch");
        var keypad = Place<SpeedKeypad>("speedKey");
        Engine.SetField(keypad, "Keypad", keypad.gameObject);
        Engine.SetField(keypad, "finger", new GameObject("finger"));
        Engine.SetField(keypad, "_butExtension", touch);
        var moveKey = Place<MoveKey>();
        Engine.SetField(moveKey, "speedKey", keypad.gameObject);
        Engine.SetField(moveKey, "but", touch);

        // The pointer sits at three quarters of the screen's width and height. The asserts expect
        // this to put the stick base 2.5 world units above the middle and 2.5 times the aspect
        // ratio to the right, about 4.44 on a 16:9 screen.
        var pointer = new PointerEventData { position = new Vector2(Screen.width, Screen.height) * 0.75f };
        touch.OnPointerDown(pointer);
        moveKey.StartSpeedKey();
        Assert.Equal(2.5f * Screen.width / Screen.height, keypad.transform.position.x, 3);
        Assert.Equal(2.5f, keypad.transform.position.y, 3);

        // The finger moves to the right edge at the same height, straight right of the base, so
        // tagpos must read Vector2.right. EndSpeedKey then sets it back to zero.
        pointer.position = new Vector2(Screen.width, Screen.height * 0.75f);
        Engine.Frame();
        Assert.Equal(Vector2.right, keypad.tagpos);
        moveKey.EndSpeedKey();
        Assert.Equal(Vector2.zero, keypad.tagpos);
    }

    [Fact]
    public void DamageNumberRisesFadesAndGoes()
    {
        Engine.Reset(Play.NewSaveFolder());
        Place<PoolBeManager>();
        var number = Place<HpMenuView>();
        number.gameObject.AddComponent<CanvasGroup>();
        var text = new GameObject("hptxt", typeof(RectTransform)).AddComponent<Text>();
        text.transform.SetParent(number.transform);
        Engine.SetField(number, "hptxt", text);
        Engine.Frame();

        // A damage of -20 is expected to show as "20". After ten frames the text must be at scale
        // 2 and the CanvasGroup alpha already under 0.9.
        number.initialize(-20, new Vector3(0, 2), 1);
        Engine.Frames(10);
        Assert.Equal("20", text.text);
        Assert.Equal(new Vector3(2, 2, 1), text.transform.localScale);
        Assert.True(number.transform.position.y > 0.5f);
        Assert.True(number.GetComponent<CanvasGroup>().alpha < 0.9f);
        Engine.Seconds(1);
        // After one more second the object must be destroyed. Comparing with null uses Unity's
        // equality, which is true for a destroyed object.
        Assert.True(number == null);
    }

    [Fact]
    public void WinScreenGoesHomeAndGoMainBackToTheTitle()
    {
        Play.Boot();
        var win = EndScreen<GameWinMenuView>();
        // The instances are taken before the button is pressed, so that after the scene change
        // these old references can be compared with null.
        var (battle, props) = (BattleManagers.Instance, PropManager.Instance);
        win.ButDown();
        Engine.Frame();
        Assert.Equal("home", Scene);
        Assert.True(battle == null && props == null);

        // GoMianScene must lead from home back to the main scene, where the title's GameStart
        // object exists.
        Place<GoMain>().GoMianScene();
        Engine.Frame();
        Assert.Equal("main", Scene);
        Assert.NotNull(GameObject.Find("UICanvas/GameStart"));
    }

    [Fact]
    public void RoleControllerAddsTriggersAndTheyAddRoleEntries()
    {
        Engine.Reset(Play.NewSaveFolder());
        var controller = Place<RoleController>();
        controller.addRole();
        // After two calls, a child named trigger1 must exist on the isTriggerEnemy layer, with a
        // trigger box and a kinematic body.
        controller.addRole();
        var trigger = controller.transform.Find("trigger1").GetComponent<RoleTriggerMenuView>();
        Assert.Equal(LayerMask.NameToLayer("isTriggerEnemy"), trigger.gameObject.layer);
        Assert.True(trigger.GetComponent<BoxCollider2D>().isTrigger);
        Assert.Equal(RigidbodyType2D.Kinematic, trigger.GetComponent<Rigidbody2D>().bodyType);

        // With x set to 3, the trigger's addRole must make a child named "3" whose entry has num 3
        // and roleID 10005 and is the only item of rolelist.
        Engine.SetField(trigger, "x", 3);
        trigger.addRole();
        var entry = trigger.transform.Find("3").GetComponent<RoleObjBaseMenuView>();
        Assert.Equal((3, 10005), (entry.num, entry.roleID));
        Assert.Equal(entry.gameObject, trigger.rolelist.Single());
    }

    [Fact]
    public void TestSkillLogsTheRaysThatHit()
    {
        Engine.Reset(Play.NewSaveFolder());
        var probe = Place<testSkill>();
        // The mask holds just the Default layer's bit, so only the box below can be hit.
        Engine.SetField(probe, "layer", (LayerMask)(1 << LayerMask.NameToLayer("Default")));
        var below = new GameObject("below");
        // A 0.2 box centred 0.3 below the probe spans y from -0.4 to -0.2.
        below.transform.position = new Vector3(0, -0.3f);
        below.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);

        var log = new List<string>();
        // Debug.sink is swapped for the list and put back in finally, so a failing frame cannot
        // leave later tests writing into this list.
        var sink = Debug.sink;
        Debug.sink = log.Add;
        try { Engine.Frame(); }
        finally { Debug.sink = sink; }
        // Exactly these two entries are expected, in this order.
        Assert.Equal(new[] { "1", "下" }, log);
    }

    [Fact]
    public void SpineHelperPlaysKnownAnimationsAndSwapsSkins()
    {
        Engine.Reset(Play.NewSaveFolder());
        var spine = Place<SkeletonAnimation>();
        spine.gameObject.AddComponent<MeshRenderer>();
        // The skeleton's known animation names are set directly. Any name outside this list counts
        // as missing.
        Engine.SetField(spine, "animations", new List<string> { "idle", "run" });
        bool missing = false;
        // A known name gives back an entry whose ToString is the name, and it sets loop. "fly"
        // instead gives null and runs the callback.
        Assert.Equal("run", SpineAnimationTpey.playSpine(spine.gameObject, "run", true, () => missing = true).ToString());
        Assert.True(spine.loop);
        Assert.Null(SpineAnimationTpey.playSpine(spine.gameObject, "fly", false, () => missing = true));
        Assert.True(missing);
        // playObjSpine is given loop false and a time scale of 2, and both must land on the
        // skeleton.
        SpineAnimationTpey.playObjSpine(spine.gameObject, "idle", false, 2);
        Assert.Equal((false, 2f), (spine.loop, spine.timeScale));

        var ui = Place<SkeletonGraphic>();
        Engine.SetField(ui, "animations", new List<string> { "open" });
        // The UI skeleton starts at time scale 3, so the check can see playUISpine put it back to
        // 1.
        ui.timeScale = 3;
        Assert.Equal("open", SpineAnimationTpey.playUISpine(ui.gameObject, "open", true).ToString());
        Assert.Equal((true, 1f), (ui.startingLoop, ui.timeScale));

        // Apply2 is given a list of new part names, two lists naming "hat" and the base skin name.
        // The skeleton must end up with a skin named "custom skin", with no errors logged.
        new SpineAnimationTpey().Apply2(spine.gameObject, new List<string> { "hat2" }, spine.skeleton, spine, new List<string> { "hat" }, new List<string> { "hat" }, "default");
        Assert.Equal("custom skin", spine.skeleton.skin.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LaserEndsAllItsLinesWhenItsTimeRunsOut()
    {
        Engine.Reset(Play.NewSaveFolder());
        Place<PoolBeManager>();
        // bulletTime is 0.1 and each Update passes 0.2, yet the first step must leave the laser
        // running and only the second may end it.
        var laser = new Laser { bulletType = 3, bulletTime = 0.1f, _transform = new GameObject("laser").transform };
        var lines = new[] { new GameObject("line0"), new GameObject("line1") };
        // The two lines are added as the laser's bullet transforms, so ending the laser must
        // destroy them as well.
        laser._bulletList.AddRange(lines.Select(l => l.transform));

        laser.Update(0.2f);
        // A frame follows each Update so that destroys requested during the update take effect
        // before the null checks.
        Engine.Frame();
        Assert.False(laser._end);
        Assert.True(lines.All(l => l != null));

        laser.Update(0.2f);
        Engine.Frame();
        Assert.True(laser._end);
        Assert.True(lines.All(l => l == null) && laser._transform == null);
    }
}
