/*
 * xUnit tests for the audio manager, localization, the CSV and JSON tables, DataUtil conversions
 * and two scene components, mostly driven through AppFacade commands after Game.Start and checked
 * by stepping frames. Source reads the audio manager's private table of one AudioSource per event
 * type, and Play sends a PlayAudioMessage whose volume is a percentage. The audio tests check how
 * that percentage, the master volume and the loop flag combine for each type.
 * DuplicateClipIdKeepsTheFirstClip builds its own asset folder with a JSON AudioCfg.asset and
 * starts the game from it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DataAudioTests
{
    static AudioManager Audio { get { return AppFacade.Instance.GetManager<AudioManager>(); } }

    static AudioSource Source(AudioEventType type)
    {
        // TryGetValue leaves s null when no source of that type has been made yet, which several
        // tests assert.
        Game.Field<Dictionary<AudioEventType, AudioSource>>(Audio, "m_AudioSource").TryGetValue(type, out AudioSource s);
        return s;
    }

    static void Play(string command, int id, int volume = 100, bool loop = false)
    {
        AppFacade.Instance.SendCommand(command, new PlayAudioMessage { ID = id, Volume = volume, Loop = loop });
    }

    [Fact]
    public void AudioCommandsPlayStopPauseAndResumeEachType()
    {
        Game.Start();
        // A new start: its managers' Start has not run when the first commands arrive.
        AppFacade.Instance.StartUp();
        // The master volume scales each clip: a background or event sent at 50 plays at 0.5 × 0.8
        // = 0.4.
        Audio.SetVolume(80);
        Assert.Equal(80, Audio.GetVolume());

        Play("AudioPlayBackground", 1, 50, true);
        AudioSource bg = Source(AudioEventType.BACK_GROUND);
        Assert.Equal("background", bg.clip.name);
        Assert.Equal(0.4f, bg.volume, 3);
        Assert.True(bg.loop && bg.isPlaying);

        Play("AudioPlayEvent", 1, 50, true);
        AudioSource ev = Source(AudioEventType.EVENT);
        Assert.Equal("event", ev.clip.name);
        Assert.Equal(0.4f, ev.volume, 3);
        Assert.True(ev.loop && ev.isPlaying);

        // The click's own volume 10 and loop flag are both ignored: it plays once at the master
        // volume, 0.8.
        Play("AudioPlayButtonClick", 1, 10, true);
        AudioSource click = Source(AudioEventType.BUTTON_CLICK);
        Assert.Equal("click", click.clip.name);
        Assert.Equal(0.8f, click.volume, 3);
        Assert.False(click.loop);
        // Stepping until the click ends (at most 20 frames) shows that a one-shot stops by itself
        // while the looping background keeps playing.
        Engine.StepUntil(() => !click.isPlaying, 20);
        Assert.False(click.isPlaying);
        Assert.True(bg.isPlaying);

        // Pause and Resume act on every source at once, background and event alike.
        Audio.Pause();
        Assert.False(bg.isPlaying || ev.isPlaying);
        Audio.Resume();
        Assert.True(bg.isPlaying && ev.isPlaying);

        // Stopping one type clears its clip and leaves the other types playing.
        AppFacade.Instance.SendCommand("AudioPlayStop", new StopAudioMessage { EvtType = AudioEventType.BACK_GROUND });
        Assert.False(bg.isPlaying);
        Assert.Null(bg.clip);
        Assert.True(ev.isPlaying);
    }

    [Fact]
    public void ClickLowersPlayingBackgroundToATenthUntilItsClipHasPassed()
    {
        Game.Start();
        Play("AudioPlayBackground", 1, 100, true);
        AudioSource bg = Source(AudioEventType.BACK_GROUND);
        // A click while the background plays at full volume drops the background to 0.1 at once;
        // it is still 0.1 after 10 frames and back to 1 after 20, once the click's clip has
        // passed.
        Play("AudioPlayButtonClick", 1);
        Assert.Equal(0.1f, bg.volume, 3);
        Game.Frames(10);
        Assert.Equal(0.1f, bg.volume, 3);
        Game.Frames(10);
        Assert.Equal(1f, bg.volume, 3);
    }

    [Fact]
    public void MessagesWithNoBodyOrTheWrongBodyPlayNothing()
    {
        Game.Start();
        // A null body, a StopAudioMessage and a plain string are each not a PlayAudioMessage; a
        // source may exist afterwards but must have no clip.
        AppFacade.Instance.SendCommand("AudioPlayBackground", null);
        AppFacade.Instance.SendCommand("AudioPlayEvent", new StopAudioMessage());
        AppFacade.Instance.SendCommand("AudioPlayButtonClick", "click");
        foreach (AudioEventType type in new[] { AudioEventType.BACK_GROUND, AudioEventType.EVENT, AudioEventType.BUTTON_CLICK })
            Assert.True(Source(type) == null || Source(type).clip == null);
    }

    [Fact]
    public void DuplicateClipIdKeepsTheFirstClip()
    {
        string assets = Path.Combine(Path.GetTempPath(), "game-tests", "dup-audio");
        Directory.CreateDirectory(Path.Combine(assets, "Resources", "Audio"));
        foreach (string clip in new[] { "click", "event" })
            File.Copy(Path.Combine(Game.Assets, "Resources", "Audio", clip + ".wav"), Path.Combine(assets, "Resources", "Audio", clip + ".wav"), true);
        // Two EVENT entries share ID 3 with different clips; the first one, Audio/click, must be
        // the one that plays.
        File.WriteAllText(Path.Combine(assets, "Resources", "Audio", "AudioCfg.asset"),
            "{\"AudioData\":[{\"Type\":\"EVENT\",\"ID\":3,\"Clip\":\"Audio/click\"},{\"Type\":\"EVENT\",\"ID\":3,\"Clip\":\"Audio/event\"}]}");
        // The test relies on Game.Start with this folder making it the assets root, so this
        // AudioCfg.asset is the one read.
        Game.Start(assets);
        Play("AudioPlayEvent", 3);
        Assert.Equal("click", Source(AudioEventType.EVENT).clip.name);
    }

    [Fact]
    public void ButtonAudioComponentSendsAClickOnlyForALeftClickOfPlayOneShot()
    {
        Game.Start();
        ButtonAudioComponent button = new GameObject("button").AddComponent<ButtonAudioComponent>();
        // With only an audio ID set and the default event type, a left click sends nothing; only
        // PlayOneShot with the left button plays a click.
        Game.SetField(button, "m_AudioID", 1);
        button.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
        Assert.Null(Source(AudioEventType.BUTTON_CLICK));

        Game.SetField(button, "m_EventType", AudioEventType.PlayOneShot);
        button.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
        Assert.Null(Source(AudioEventType.BUTTON_CLICK));
        button.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
        Assert.True(Source(AudioEventType.BUTTON_CLICK).isPlaying);
    }

    [Fact]
    public void LocalizationAnswersFromTheChosenLanguage()
    {
        Game.Start();
        Localization loc = AppFacade.Instance.Localization;
        // Before any language is chosen GetString returns the key itself; after ChangeLanguage an
        // unknown key gives null instead.
        Assert.Equal("btn_start", loc.GetString("btn_start"));
        loc.ChangeLanguage("en");
        Assert.Equal("Start", loc.GetString("btn_start"));
        Assert.Null(loc.GetString("no_such_key"));
        LocalizedText text = new GameObject("label").AddComponent<LocalizedText>();
        // The text given is a key: after a frame the label shows Quit, whose 4 characters make 4 ×
        // 6 = 24 stream vertices.
        text.text = "btn_quit";
        Engine.Step();
        Assert.Equal("Quit", text.text);
        Assert.Equal(4 * 6, text.mesh.Count);
        // Changing the language updates the label at once, with no further frame stepped.
        loc.ChangeLanguage("cn");
        Assert.Equal("开始", loc.GetString("btn_start"));
        Assert.Equal("退出", text.text);
    }

    [Fact]
    public void ReadCSVTableLoadsThroughResourcesAndLogsAMissingTable()
    {
        Game.Start();
        List<string> errors = new List<string>();
        Application.LogCallback log = (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
        Application.logMessageReceived += log;
        DataManager data = AppFacade.Instance.GetManager<DataManager>();
        // The table name is Localization followed by the language code, and the column is looked
        // up by its header, EN.
        Assert.Equal("Quit", ((CSVTable)data.ReadCSVTable("Localizationen")).GetValue("btn_quit", "EN"));
        Assert.Null(data.ReadCSVTable("NoSuchTable"));
        Application.logMessageReceived -= log;
        Assert.Contains("Read Table Error ,No This Table: NoSuchTable", errors);
    }

    [Fact]
    public void CSVTableSkipsTheCommentLineAndShortLines()
    {
        Game.Start();
        CSVTable table = new CSVTable();
        // The header is Id,Pos,Name; the next line repeats Id and is skipped as a comment,
        // "short,1" has fewer cells than the header and the empty line is dropped, so only a and b
        // remain; b's Pos holds two numbers, which GetVector3 turns into Vector3.zero.
        Assert.True(table.BuildTable("Id,Pos,Name\r\nId,comment,skipped\r\na,1 2 3,Ann\r\nshort,1\r\n\r\nb,4 5,Bob"));
        Assert.Equal(new[] { "a", "b" }, table.ItemList.Keys);
        Assert.Equal("Ann", table.GetValue("a", "Name"));
        Assert.Null(table.GetValue("a", "Age"));
        Assert.Equal(new Vector3(1, 2, 3), table.GetVector3("a", "Pos"));
        Assert.Equal(Vector3.zero, table.GetVector3("b", "Pos"));
    }

    [Fact]
    public void JsonTableFlattensArraysForGetVector3()
    {
        JsonTable table = new JsonTable();
        // Arrays become space-joined strings with a null element written as null, so gap reads "1
        // null 3"; a null property and an unknown item both give null.
        Assert.True(table.BuildTable("{\"cube\":{\"pos\":[1,2.5,3],\"gap\":[1,null,3],\"name\":\"Cube\",\"none\":null}}"));
        Assert.Equal("1 null 3", table.GetValue("cube", "gap"));
        Assert.Equal(new Vector3(1, 2.5f, 3), table.GetVector3("cube", "pos"));
        Assert.Equal("Cube", table.GetValue("cube", "name"));
        Assert.Null(table.GetValue("cube", "none"));
        Assert.Null(table.GetItem("sphere"));
    }

    [Fact]
    public void DataUtilConvertsTextToValues()
    {
        // Two numbers are too few for a vector and give zero; any nonzero integer, -3 included,
        // reads as true.
        Assert.Equal(Vector3.zero, DataUtil.GetVector3("1,2", ','));
        Assert.True(DataUtil.GetBoolean("-3"));
        Assert.False(DataUtil.GetBoolean("0"));
        Color c = Color.red;
        // Channels run 0 to 255 and are divided by 255 (51 / 255 = 0.2), with alpha 1 when only
        // three are given; text that does not parse still changes c, leaving r at 210/255.
        DataUtil.GetColor("255,0,51", ',', ref c);
        Assert.Equal(0.2f, c.b, 3);
        Assert.Equal(1f, c.a);
        DataUtil.GetColor("bad", ',', ref c);
        Assert.Equal(210f / 255f, c.r, 3);
    }

    [Fact]
    public void SceneMgrPlacesTheBuildingsWithoutClone()
    {
        Game.Start();
        // The scene manager must have placed both buildings at x = -2 and x = 2 by the end of
        // Game.Start.
        Assert.Equal(new Vector3(-2, 0, 0), GameObject.Find("Cube").transform.position);
        Assert.Equal(new Vector3(2, 0, 0), GameObject.Find("Sphere").transform.position);
    }

    [Fact]
    public void ChangeLoadingSpriteShowsThePictureOfTheSavedLanguage()
    {
        Game.Start();
        RawImage image = new GameObject("loading").AddComponent<RawImage>();
        image.gameObject.AddComponent<ChangeLoadingSprite>();
        // One frame lets the component pick its picture: bgloading02 with no saved language,
        // bgloading01 once the language key is set to chinese.
        Game.Frames(1);
        Assert.Equal("bgloading02", image.texture.name);

        PlayerPrefs.SetString("language", "chinese");
        image = new GameObject("loading").AddComponent<RawImage>();
        image.gameObject.AddComponent<ChangeLoadingSprite>();
        Game.Frames(1);
        Assert.Equal("bgloading01", image.texture.name);
    }
}
