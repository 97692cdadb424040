/*
 * Tests for the screen, UI and effect behaviours, each run against a simulated engine: Game.Start
 * opens a test, Engine.Step runs one frame and Game.Frames runs several. Engine.StepUntil steps
 * until a condition holds or a frame limit passes. Assertions read what the last frame produced
 * through GL.drawn, GUI.labels and mesh vertices, or read the changed transforms and velocities.
 * Inputs go in through static fields such as Time.deltaTime, Input.mousePosition and PlayerPrefs,
 * or through direct calls to pointer handlers and SendMessage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void Screen2DDrawerDrawsAddedDrawersAfterTheCameraRenders()
    {
        Game.Start();
        GameObject cam = new GameObject("Camera");
        cam.AddComponent<Camera>();
        // The drawer gets its line material through Game.SetField, which names the field as a
        // string, so the string must match the field's exact spelling.
        Game.SetField(cam.AddComponent<Screen2DDrawer>(), "m_kLineMatrial", new Material());
        // Instance is read only after the component has been added, so the test relies on the
        // component filling Instance when it is added.
        Screen2DDrawer screen = Screen2DDrawer.Instance;
        LineDrawer line = new LineDrawer { StartPos = new Vector3(1, 2, 0), EndPos = new Vector3(3, 4, 0) };
        screen.AddDrawer(new CircleDrawer());
        screen.AddDrawer(line);
        screen.AddDrawer(new PolygonDrawer());
        // -1 is a marker value, so the check after the frame proves that pass 0 was selected while
        // the frame was rendered.
        Material.activePass = -1;
        Engine.Step();
        Assert.Equal(0, Material.activePass);
        // Only the line's two end points reach GL: the default circle and polygon add no vertices,
        // and every vertex is drawn in LINES mode in red.
        Assert.Equal(new[] { line.StartPos, line.EndPos }, GL.drawn.Select(v => v.position));
        Assert.All(GL.drawn, v => Assert.Equal((GL.LINES, Color.red), (v.mode, v.color)));

        screen.RemoveDrawer(line);
        Engine.Step();
        // Once the line is removed the next frame draws nothing, which also shows that GL.drawn
        // holds only the latest frame.
        Assert.Empty(GL.drawn);
    }

    [Fact]
    public void FPSShowsResolutionAndAverageRateOfEachInterval()
    {
        Game.Start();
        new GameObject("fps").AddComponent<FPS>();
        // Time.deltaTime is static, so the finally block puts back 1/60 s for the tests that
        // follow.
        try
        {
            // Rates 4, 8, 4 over the 0.5 s interval.
            Time.deltaTime = 0.25f;
            Engine.Step();
            Time.deltaTime = 0.125f;
            Engine.Step();
            Assert.Contains("1080*1920", GUI.labels);
            // After 0.25 + 0.125 = 0.375 s the 0.5 s interval has not closed, so the rate still
            // reads 0.00.
            Assert.Contains("<color=green>FPS:0.00</color>", GUI.labels);
            Time.deltaTime = 0.25f;
            Engine.Step();
            // At 0.625 s the interval closes and shows the mean of the per-frame rates, (4 + 8 +
            // 4) / 3 = 5.33, not 3 frames / 0.625 s = 4.8.
            Assert.Contains("<color=green>FPS:5.33</color>", GUI.labels);
        }
        finally
        {
            Time.deltaTime = 1f / 60f;
        }
    }

    [Fact]
    public void LogBehaviourShowsLatestMessageAndPushesEnableFlag()
    {
        Game.Start();
        LogBehaviour log = AppFacade.Instance.GetManager<LogBehaviour>();
        log.ScreenLog("first");
        log.ScreenLog("second");
        Engine.Step();
        // Two messages were logged before the frame, but only the latest is shown, in red.
        Assert.Equal(new[] { "<color=red>second</color>" }, GUI.labels);
        log.ClearScreenLog();
        Engine.Step();
        // Clearing the log leaves an empty red label rather than no label.
        Assert.Equal(new[] { "<color=red></color>" }, GUI.labels);
        log.ScreenEnable = false;
        log.ScreenLog("hidden");
        Engine.Step();
        // With ScreenEnable off, a new message draws no label at all.
        Assert.Empty(GUI.labels);

        LogManager logMgr = AppFacade.Instance.LogMgr;
        logMgr.LogEnable = false;
        Engine.Step();
        // Each frame the behaviour writes its own flag into LogManager, so the false set just
        // before is overwritten with true.
        Assert.True(logMgr.LogEnable);
        // The behaviour's private flag is switched off by field name, and the next frame carries
        // false into LogManager.
        Game.SetField(log, "m_Enable", false);
        Engine.Step();
        Assert.False(logMgr.LogEnable);
    }

    // Quads 10 wide (fontSize 20); spacing 50 adds 10 a letter.
    static Text SpacedText(string s, TextAnchor alignment)
    {
        Text text = new GameObject("text").AddComponent<Text>();
        text.fontSize = 20;
        text.alignment = alignment;
        text.text = s;
        text.gameObject.AddComponent<TextSpacing>().spacing = 50;
        return text;
    }

    // The top-left corner (x, y) of each character quad.
    static float[] Quads(Text text)
    {
        // Each character is six vertices, and taking index 1 of every group gives one corner per
        // character, flattened to x, y pairs.
        return text.mesh.Where((v, i) => i % 6 == 1).SelectMany(v => new[] { v.position.x, v.position.y }).ToArray();
    }

    [Fact]
    public void TextSpacingSpreadsLettersOnMeshRebuild()
    {
        Game.Start();
        Text text = SpacedText("abc", TextAnchor.UpperLeft);
        Engine.Step();
        // Upper-left letters move right by 10 per letter index: 0, 10, 20 become 0, 20, 40.
        Assert.Equal(new float[] { 0, 0, 20, 0, 40, 0 }, Quads(text));

        text.GetComponent<TextSpacing>().spacing = 0;
        Engine.Step();
        // With spacing 0 the quads go back to 0, 10, 20, so each rebuild starts from the unspaced
        // mesh and does not add to the earlier shift.
        Assert.Equal(new float[] { 0, 0, 10, 0, 20, 0 }, Quads(text));
    }

    [Fact]
    public void TextSpacingKeepsCentreAndRightAnchorsOnEachLine()
    {
        Game.Start();
        Text centre = SpacedText("abc", TextAnchor.MiddleCenter);
        Text right = SpacedText("abc", TextAnchor.LowerRight);
        // Each line is pulled back by its own extra width. Centred "abc" goes from -15, 5, 25 back
        // by 10. Right-aligned "abc" goes from -30, -10, 10 back by 20. In "ab\ncde", "ab" moves
        // back 5 and "cde" moves back 10.
        Text lines = SpacedText("ab\ncde", TextAnchor.UpperCenter);
        Engine.Step();
        Assert.Equal(new float[] { -25, 0, -5, 0, 15, 0 }, Quads(centre));
        Assert.Equal(new float[] { -50, 0, -30, 0, -10, 0 }, Quads(right));
        // a, b, the unmoved line break, then the second line.
        Assert.Equal(new float[] { -15, 0, 5, 0, 10, 0, -25, -20, -5, -20, 15, -20 }, Quads(lines));
    }

    [Fact]
    public void HUDSorterOrdersChildrenByWorldZEachFrame()
    {
        Game.Start();
        Transform hud = new GameObject("hud").AddComponent<HUDSorter>().transform;
        foreach ((string name, float z) in new[] { ("a", 3f), ("b", 1f), ("c", 2f) })
        {
            Transform child = new GameObject(name).transform;
            child.SetParent(hud);
            child.localPosition = new Vector3(0, 0, z);
        }
        // Each call runs one frame, then reads the children's names in sibling order.
        string Order() { Engine.Step(); return string.Concat(hud.Cast<Transform>().Select(t => t.name)); }
        // Local z values a 3, b 1, c 2 give ascending order b, c, a.
        Assert.Equal("bca", Order());
        // Setting a's world position puts its z at 0, below b and c, so it moves to the front on
        // the next frame.
        hud.Find("a").position = new Vector3(5, 0, 0);
        Assert.Equal("abc", Order());
    }

    [Fact]
    public void Follow3DObjectKeepsItsObjectOverTheTarget()
    {
        Game.Start();
        GameObject main = new GameObject("Main Camera") { tag = "MainCamera" };
        main.transform.position = new Vector3(0, 0, -10);
        main.AddComponent<Camera>();
        GameObject ui = new GameObject("UICamera") { tag = "UICamera" };
        ui.transform.position = new Vector3(100, 0, 0);
        ui.AddComponent<Camera>().orthographicSize = 960;
        Transform target = new GameObject("target").transform;
        Follow3DObject follow = new GameObject("hud").AddComponent<Follow3DObject>();
        follow.Target = target;
        // One main-camera unit is 192 UI units; the offset lifts one unit.
        foreach (Vector3 at in new[] { new Vector3(1, 2, 0), new Vector3(-1, 0, 0) })
        {
            target.position = at;
            Engine.Step();
            // Traced through the expected formula, target (1, 2, 0) expects (292, 576, 10) and
            // (-1, 0, 0) expects (-92, 192, 10), within 0.001.
            Assert.InRange(Vector3.Distance(new Vector3(100 + 192 * at.x, 192 * (at.y + 1), 10), follow.transform.position), 0, 1e-3f);
        }
    }

    // Five items 100 apart, the content at 0 until Start centres the saved role.
    static ScrollRectCenter Scroll(int role)
    {
        // The role saved under this key picks the item that Start centres.
        PlayerPrefs.SetInt("game_player_role", role);
        GameObject view = new GameObject("scroll");
        RectTransform content = new GameObject("content").AddComponent<RectTransform>();
        content.SetParent(view.transform);
        for (int i = 0; i < 5; i++)
            new GameObject("item" + i).AddComponent<RectTransform>().SetParent(content);
        view.AddComponent<ScrollRect>().content = content;
        ScrollRectCenter scroll = view.AddComponent<ScrollRectCenter>();
        scroll.width = 100;
        // This frame runs Start, which centres the saved item before any swipe.
        Engine.Step();
        return scroll;
    }

    // Presses at from, drags the content to dragX, releases at to, and settles on item centred.
    static void Swipe(ScrollRectCenter scroll, float from, float to, int centred, float? dragX = null)
    {
        PointerEventData e = new PointerEventData();
        Input.mousePosition = new Vector3(from, 0, 0);
        scroll.OnPointerDown(e);
        scroll.OnDrag(e);
        if (dragX.HasValue)
            scroll.GetComponent<ScrollRect>().content.localPosition = new Vector3(dragX.Value, 0, 0);
        Engine.Step();
        Input.mousePosition = new Vector3(to, 0, 0);
        scroll.OnPointerUp(e);
        // 200 frames give the easing time to settle within the 0.05 tolerance.
        Game.Frames(200);
        AssertCentred(scroll, centred);
    }

    static void AssertCentred(ScrollRectCenter scroll, int index)
    {
        Assert.Equal("item" + index, scroll.CurCenterChildItem.name);
        // Item i is centred when the content sits at -100 * i, for example -300 for item 3.
        Assert.Equal(-100 * index, scroll.GetComponent<ScrollRect>().content.localPosition.x, 0.05f);
    }

    [Fact]
    public void ScrollRectCenterStepsOnShortSwipeSnapsOnLongOne()
    {
        Game.Start();
        ScrollRectCenter scroll = Scroll(2);
        AssertCentred(scroll, 2);
        // Starting from item 2, short swipes move one item against the finger: left 50 goes to 3,
        // then right 50 goes to 2 and right 50 again goes to 1.
        Swipe(scroll, 500, 450, 3);
        Swipe(scroll, 450, 500, 2);
        Swipe(scroll, 450, 500, 1);
        // After a long swipe the content at -330 snaps to the nearest item, 3 at -300.
        Swipe(scroll, 500, 100, 3, -330);
    }

    [Fact]
    public void ScrollRectCenterStaysWithinFirstAndLastButOneItem()
    {
        Game.Start();
        ScrollRectCenter scroll = Scroll(0);
        // A short swipe right from the first item has no item to step to and stays on 0.
        Swipe(scroll, 450, 500, 0);
        Swipe(scroll, 100, 500, 0, 300);
        // Content at 300 would be before item 0 and is held at 0. Content at -800 would be item 8
        // and is held at 3, the last but one of five, where a short left swipe also stays.
        Swipe(scroll, 500, 100, 3, -800);
        Swipe(scroll, 500, 450, 3);
    }

    [Fact]
    public void UIAnimSlidesRecordInAndOutThenDestroysIt()
    {
        Game.Start();
        GameObject record = new GameObject("record(Clone)");
        record.SetActive(false);
        for (int i = 0; i < 4; i++)
        {
            Transform item = new GameObject("item" + i).AddComponent<RectTransform>();
            item.SetParent(record.transform);
            item.localPosition = new Vector3(500, -100 * i, 0);
            Transform icons = new GameObject("icons").transform;
            icons.SetParent(item);
            new GameObject("icon").AddComponent<Image>().transform.SetParent(icons);
            new GameObject("label").AddComponent<Text>().transform.SetParent(item);
        }
        // UIAnim is added while the record is inactive, so the slide-in is watched only after
        // activation.
        record.AddComponent<UIAnim>();
        record.SetActive(true);
        Transform[] items = record.transform.Cast<Transform>().ToArray();
        // After 0.5 s, one item a frame slides to x 0.
        Assert.True(Engine.StepUntil(() => items[0].localPosition.x < 500, 40));
        // When the first item starts moving the second is still at 500, so the items start in
        // turn.
        Assert.Equal(500, items[1].localPosition.x);
        Game.Frames(20);
        Assert.All(items, t => Assert.Equal(new Vector3(0, t.localPosition.y, 0), t.localPosition));

        AppFacade.Instance.SendCommand("Disappear", null);
        Engine.Step();
        // One frame after "Disappear", the last item is leaving and fading, label and icon both,
        // while item 2 has not moved.
        Assert.InRange(items[3].localPosition.x, 1, 999);
        Assert.InRange(items[3].Find("label").GetComponent<Text>().color.a, 0, 0.99f);
        Assert.InRange(items[3].Find("icons/icon").GetComponent<Image>().color.a, 0, 0.99f);
        Assert.Equal(0, items[2].localPosition.x);
        // The record is destroyed within 40 frames, and !record reports a destroyed object as
        // false.
        Assert.True(Engine.StepUntil(() => !record, 40));
    }

    [Fact]
    public void UIAnimCueFadesAndHidesTextAndGuidePulses()
    {
        Game.Start();
        UIAnim anim = new GameObject("anim").AddComponent<UIAnim>();
        Text cue = new GameObject("cue").AddComponent<Text>();
        anim.CueClickAnim(cue.gameObject);
        Game.Frames(60);
        // One second in, the cue's alpha is about half.
        Assert.InRange(cue.color.a, 0.4f, 0.6f);
        Assert.True(Engine.StepUntil(() => !cue.gameObject.activeSelf, 70));
        // When the cue is hidden its alpha is back at 1.
        Assert.Equal(1, cue.color.a);

        anim.GuideClickAnim(cue.gameObject);
        float[] scales = Enumerable.Range(0, 20).Select(i => { Engine.Step(); return cue.transform.localScale.x; }).ToArray();
        // Over 20 frames the guide pulse peaks at scale 1.1 and ends at 1.
        Assert.Equal(1.1f, scales.Max(), 3);
        Assert.Equal(1, scales.Last());
    }

    [Fact]
    public void UIClickListenerRaisesItsEventsWithItsGameObject()
    {
        Game.Start();
        UIAnim anim = new GameObject("anim").AddComponent<UIAnim>();
        UIClickListener listener = new GameObject("btn").AddComponent<UIClickListener>();
        Button button = listener.gameObject.AddComponent<Button>();
        PointerEventData e = new PointerEventData();
        // A press with no handlers attached must not throw.
        listener.OnPointerDown(e);
        listener.OnClickDown += anim.BtnClickDown;
        listener.OnClickExit += anim.BtnClickUpAndExit;
        List<GameObject> got = new List<GameObject>();
        listener.OnClickUp += got.Add;
        listener.OnClick += got.Add;
        Engine.Step();

        listener.OnPointerDown(e);
        Game.Frames(15);
        // BtnClickDown scales the button's object to 1.5 within 15 frames, and leaving scales it
        // back to 1.
        Assert.Equal(Vector3.one * 1.5f, button.transform.localScale);
        listener.OnPointerExit(e);
        Game.Frames(15);
        Assert.Equal(Vector3.one, button.transform.localScale);
        button.enabled = false;
        listener.OnPointerDown(e);
        Game.Frames(15);
        // With the Button disabled a press no longer scales it.
        Assert.Equal(Vector3.one, button.transform.localScale);
        listener.OnPointerUp(e);
        listener.OnPointerClick(e);
        // Up and Click each pass the listener's own object, once per event.
        Assert.Equal(new[] { listener.gameObject, listener.gameObject }, got);
    }

    [Fact]
    public void CustomDropdownOpensAndCallsOnClick()
    {
        Game.Start();
        CustomDropdown dropdown = new GameObject("dropdown").AddComponent<CustomDropdown>();
        PointerEventData e = new PointerEventData();
        dropdown.OnPointerClick(e);
        // A click with no onClick set still opens the list child.
        Assert.NotNull(dropdown.transform.Find("Dropdown List"));
        object[] got = null;
        dropdown.onClick = (go, data) => got = new object[] { go, data };
        dropdown.OnPointerClick(e);
        // onClick receives the dropdown's object and the same event data.
        Assert.Equal(new object[] { dropdown.gameObject, e }, got);
    }

    // A bonus at (4, 0) that entered a wall's trigger; k 2, eased a tenth a frame.
    static Rigidbody2D Bonus(out GameObject wall)
    {
        GameObject bonus = new GameObject("bonus");
        Rigidbody2D body = bonus.AddComponent<Rigidbody2D>();
        Bonuses bonuses = bonus.AddComponent<Bonuses>();
        bonuses.k = 2;
        bonuses.lerpTime = 6;
        wall = new GameObject("wall") { tag = "wall" };
        body.velocity = new Vector2(4, 0);
        // SendMessage calls the trigger handler by name, as a wall's trigger would.
        bonus.SendMessage("OnTriggerEnter2D", wall.AddComponent<Collider2D>());
        return body;
    }

    [Fact]
    public void BonusesSpringBackFromAWallOnCollision()
    {
        Game.Start();
        Rigidbody2D body = Bonus(out GameObject wall);
        Engine.Step();
        // Entering the trigger alone leaves the velocity at 4.
        Assert.Equal(4, body.velocity.x);
        body.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
        Engine.Step();
        // One frame after the collision the velocity has reversed and fallen from 4 to -1.8, a
        // factor of -0.45.
        Assert.Equal(-1.8f, body.velocity.x, 4);
    }

    [Fact]
    public void BonusesStopTheSpringBelowHalfASpeedUnit()
    {
        Game.Start();
        Rigidbody2D body = Bonus(out GameObject wall);
        body.SendMessage("OnCollisionEnter2D", new Collision2D(wall));
        Game.Frames(2);
        // Two frames give -1.8 * 0.45 = -0.81.
        Assert.Equal(-0.81f, body.velocity.x, 4);
        // 0.3645 is below 0.5: stopped, and then left alone.
        Engine.Step();
        Assert.Equal(0, body.velocity.x);
        body.velocity = new Vector2(3, 0);
        Engine.Step();
        // Once stopped, the spring no longer acts, so a new velocity of 3 is kept.
        Assert.Equal(3, body.velocity.x);
    }
}
