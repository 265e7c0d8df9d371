/*
 * Drives the game through Player's text commands, the way a player would, and checks three things:
 * the returned screen line, the live scene objects, and the log. Launch points saved values at a
 * temporary file, writes the level and scores, seeds the random generator and sends Console.Error
 * into a StringWriter. That way every Debug.Log line, including the analytics and Facebook calls,
 * can be searched by Events and Buckets. The helpers move traffic cars to force a clear road or a
 * crash. The tests share static state (the prefs file, the error writer, the singletons), so
 * parallel runs are turned off below.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job played through the example's scene, as the player runs it; then the rules the jobs rest on.
public class GameTests
{
    /// <summary>
    /// Collects each line Debug.Log writes after Launch. xUnit makes a new instance for every test,
    /// so a test only ever searches its own log.
    /// </summary>
    StringWriter log = new StringWriter();

    /// <summary>
    /// These are read on every access rather than stored, so after a relaunch they return whatever
    /// instance is current.
    /// </summary>
    UiManager ui => UiManager.instance;
    MyCar car => MyCar.instance;
    List<Car> cars => LevelManager.instance.activeCars;

    /// <summary>
    /// The saved values and the seed are set before Player.Launch, so the launch starts from
    /// exactly these; the defaults give a fresh level-1 player with no scores.
    /// </summary>
    void Launch(int level = 1, int last = 0, int best = 0)
    {
        // Overrides the PLAYERPREFS or app-data default, so the tests never read or write the
        // player's real saved values.
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "cargame-tests-playerprefs.txt");
        // Deleting a missing file is not an error, so the three SetInt calls below always start an
        // empty file.
        File.Delete(PlayerPrefs.file);
        PlayerPrefs.SetInt("UserLevel", level);
        PlayerPrefs.SetInt("lastScoree", last);
        PlayerPrefs.SetInt("BestScoree", best);
        // A fixed seed makes lane speeds and road layouts repeat, which the hard-coded positions
        // and ranges in the tests depend on.
        UnityEngine.Random.InitState(5);
        System.Console.SetError(log);
        Player.Launch();
    }

    /// <summary>
    /// Returns the screen after the last command only, or null when none is given.
    /// </summary>
    string Play(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
            screen = Player.Command(command);
        return screen;
    }

    // Moves the traffic out of the player's way, still running.
    void ClearTheWay()
    {
        // Cars keep their lane and speed but sit 1000 units further along z, far past any point
        // the player reaches in these tests.
        cars.ForEach(c => c.transform.position += new Vector3(0, 0, 1000));
    }

    /// <summary>
    /// Puts the car on the player's spot or `behind` units back along z; for example, behind 3
    /// places it 3 units behind the player.
    /// </summary>
    Car PutInTheWay(int index, float behind = 0)
    {
        cars[index].transform.position = car.transform.position - new Vector3(0, 0, behind);
        return cars[index];
    }

    List<string> Events(string name)
    {
        // Matching is by substring, so a trailing space in a name such as "GameOverrLevel:2 "
        // keeps level 2 from also matching level 20.
        return log.ToString().Split('\n').Where(l => l.Contains(name)).ToList();
    }

    IEnumerable<string> Buckets(string name)
    {
        // Takes the text after the second colon, up to the first space; for a line containing
        // "MyMetaData:RoundDuration:20 1" that gives "20".
        return Events("MyMetaData:" + name + ":").Select(e => e.Split(':')[2].Split(' ')[0]);
    }

    [Fact]
    public void LaunchShowsTheMenuAndLaysOutALevel()
    {
        Launch(3, 12, 40);
        Assert.StartsWith("[menu] score 0 | last 12 best 40 | level 3>4 fill 0.00 |", Player.Screen());
        LevelManager levels = LevelManager.instance;
        foreach (Transform road in levels.activeRoads)
        {
            // Roads start at z 9 and sit on a 1.5 grid; the 3 is the number of decimal places
            // compared.
            Assert.Equal(0, (road.position.z - 9) % 1.5f, 3);
            // The two lanes of a road sit 0.375 below and above its z; one side carries 1 to 3
            // cars and the other at most one.
            int left = cars.Count(c => Mathf.Abs(c.transform.position.z - road.position.z + 0.375f) < 0.01f);
            int right = cars.Count(c => Mathf.Abs(c.transform.position.z - road.position.z - 0.375f) < 0.01f);
            Assert.True(left >= 1 && left <= 3 && right <= 1 || right >= 1 && right <= 3 && left <= 1, left + " " + right);
        }
        Assert.Equal(levels.activeRoads.Max(r => r.position.z) + 2, levels.finishLine.position.z);
        Assert.Equal(levels.finishLine.position.z, car.finishLine);
        Assert.Same(ThemeManager.instance.themes[2].road, ThemeManager.instance.roadMaterial.mainTexture);
        Assert.Same(ThemeManager.instance.themes[2].bg, ThemeManager.instance.bgMaterial.mainTexture);
        Assert.Single(Events("GameAnalytics.Initialize"));
        Assert.Single(Events("FB.ActivateApp"));
    }

    [Fact]
    public void PlayDrivesUpAndScores()
    {
        Launch();
        Assert.StartsWith("[game]", Play("play"));
        Play("wait 0.25");
        float z = car.transform.position.z;
        // After 0.25 s the car is at full speed 9, the score is the whole part of z and the fill
        // bar is z divided by finishLine.
        Assert.Equal(9, car.currentSpeed);
        Assert.InRange(z, 1.5f, 3);
        Assert.Equal(((int)z).ToString(), ui.scoreInGameTxt.text);
        Assert.Equal(z / car.finishLine, ui.fillBar.fillAmount, 4);
    }

    [Fact]
    public void HoldBrakesAndTwoFreeSecondsBringTurbo()
    {
        Launch();
        ClearTheWay();
        Play("play", "wait 1");
        float turbo = ui.turboBar.fillAmount;
        // Holding stops the car and drains turbo; the release plus 1.2 s of free driving refills
        // the bar to 1.
        Play("hold", "wait 0.17");
        Assert.Equal(0, car.currentSpeed);
        Assert.True(ui.turboBar.fillAmount < turbo);
        Play("release", "wait 0.2");
        Assert.Equal(9, car.currentSpeed);
        Assert.False(car.turboParticle.activeSelf);
        Play("wait 1.2");
        Assert.Equal(1, ui.turboBar.fillAmount);
        Assert.True(car.turboParticle.activeSelf);
        Assert.False(car.normalParticle.activeSelf);
        Assert.NotEqual(12, Camera.main.transform.position.y);
        float z = car.transform.position.z;
        Play("wait 0.5");
        // Turbo speed is 11.5, so half a second covers 5.75 units.
        Assert.Equal(11.5f * 0.5f, car.transform.position.z - z, 2);
    }

    [Fact]
    public void TrafficKeepsItsLaneSpeedWrapsAndStopsAtGameOver()
    {
        Launch();
        Dictionary<Car, float> x = cars.ToDictionary(c => c, c => c.transform.position.x);
        Play("wait 0.5");
        foreach (Car c in cars)
        {
            // Speed is the x travelled in 0.5 s, doubled. The ±40 correction assumes a wrap shifts
            // x by 20, which doubles to 40.
            float speed = (c.transform.position.x - x[c]) * 2;
            speed += speed > 20 ? -40 : speed < -20 ? 40 : 0;
            // A car is taken as rightward when its lane sits 0.375 below a road on the 1.5 grid
            // counted from z 9.
            bool rightward = Mathf.Abs((c.transform.position.z - 9 + 0.375f) % 1.5f) < 0.01f;
            Assert.InRange(rightward ? speed : -speed, 1.99f, 2.76f);
        }
        // A car with a positive y rotation is placed just inside x 10, so one frame carries it
        // across and it reappears near -10.
        Car wrapping = cars.First(c => c.transform.eulerAngles.y > 0);
        wrapping.transform.position = new Vector3(9.99f, 0, wrapping.transform.position.z);
        Play("wait 0.02");
        Assert.True(wrapping.transform.position.x < -9.9f);
        PutInTheWay(0);
        Assert.Contains("game over", Play("wait 0.02"));
        x = cars.ToDictionary(c => c, c => c.transform.position.x);
        Play("wait 0.5");
        // After game over no traffic car moves along x.
        Assert.All(cars, c => Assert.Equal(x[c], c.transform.position.x));
    }

    [Fact]
    public void CrashWithoutTurboIsGameOver()
    {
        Launch(2, 0, 3);
        Play("play", "wait 0.5");
        // A stopped car put on the player's spot does not end the round here; the moving car
        // placed next does.
        PutInTheWay(0).running = false;
        Assert.StartsWith("[game]", Play("wait 0.02"));
        string score = ui.scoreInGameTxt.text;
        PutInTheWay(1);
        // Best was 3, below this round's score, so last and best both become that score.
        Assert.StartsWith("[game, game over: " + score + "] score 0 | last " + score + " best " + score + " |", Play("wait 0.02"));
        Assert.Single(Events("MyMetaData:GameOverrLevel:2 "));
        Assert.Single(Events("MyMetaData:FirstGameOverrLevel:2 "));
        Assert.Empty(Events("RoundDuration"));
        Play("retry", "play", "wait 0.2");
        PutInTheWay(0);
        Play("wait 0.02");
        Assert.Equal(2, Events("MyMetaData:GameOverrLevel:2 ").Count);
        // The first-game-over event for a level is logged once, even though the retry logs a
        // second game over.
        Assert.Single(Events("FirstGameOverrLevel"));
    }

    [Fact]
    public void CrashWithTurboSmashesTheCarsNearBy()
    {
        Launch();
        ClearTheWay();
        // 2.1 s of free driving fills the turbo, so the crash that follows smashes cars instead of
        // ending the game.
        Play("play", "wait 2.1");
        Car hit = PutInTheWay(0), near = PutInTheWay(1, 3), far = cars[2];
        Play("wait 0.1");
        Assert.False(hit.running);
        Assert.False(hit._rigid.isKinematic);
        Assert.True(near.running);
        Assert.True(ui.crashBonusScoreTexts[0].gameObject.activeSelf);
        Assert.True(car.crashParticle.isPlaying);
        Assert.Equal(hit.transform.position.z, car.crashParticle.transform.position.z, 0.3f);
        float z = car.transform.position.z;
        Play("wait 0.5");
        // After the crash the car runs at 0.4 of 9, so 0.5 s covers 1.8 units.
        Assert.Equal(9 * 0.4f * 0.5f, car.transform.position.z - z, 2);
        Assert.False(near.running);
        Assert.False(near._rigid.isKinematic);
        Assert.True(far.running);
        Assert.True(car.GetComponent<Animation>().isPlaying);
        Assert.Equal(Vector3.one, ui.crashBonusScoreTexts[1].localScale);
        Assert.True(car.turboParticle.activeSelf);
        Play("wait 1");
        Assert.False(car.turboParticle.activeSelf);
        Assert.True(car.normalParticle.activeSelf);
        Assert.InRange(ui.turboBar.fillAmount, 0.01f, 0.1f);
        // The smash adds 100 to the distance score.
        Assert.Equal(((int)car.transform.position.z + 100).ToString(), ui.scoreInGameTxt.text);
        Assert.Equal(ui.bonusAnimTargetPos.position, ui.crashBonusScoreTexts[1].position);
        Assert.False(ui.crashBonusScoreTexts[1].gameObject.activeSelf);
        Play("wait 0.5");
        // A smashed car ends up parked at -25 on every axis about a second later; the near one,
        // smashed later, follows half a second after.
        Assert.Equal(Vector3.one * -25, hit.transform.position);
        Assert.NotEqual(Vector3.one * -25, near.transform.position);
        Play("wait 0.5");
        Assert.Equal(Vector3.one * -25, near.transform.position);
    }

    // Issue 5: a level's duration counts only that level.
    [Fact]
    public void PassingTheFinishLinePassesTheLevel()
    {
        Launch();
        ClearTheWay();
        // Holding keeps the car still while time runs, so the level lasts over 12 s; ClearTheWay
        // keeps traffic off the stopped car.
        Play("play", "hold", "wait 12");
        car.transform.position = new Vector3(0, 0, car.finishLine + 0.6f);
        Assert.StartsWith("[game, passed: LEVEL 1]", Play("wait 0.02"));
        Assert.Equal(2, LevelParameters.UserLevel);
        Assert.Single(Events("MyMetaData:ReachedLevels:2 "));
        Play("next");
        ClearTheWay();
        Play("hold", "wait 3");
        car.transform.position = new Vector3(0, 0, car.finishLine + 0.6f);
        Assert.StartsWith("[game, passed: LEVEL 2]", Play("wait 0.02"));
        Play("next", "wait 0.1");
        PutInTheWay(0);
        Play("wait 0.02");
        // Level 1, at about 12 s, falls in bucket 20 and level 2, at about 3 s, in bucket 10. The
        // round covers both, about 15 s, so it also goes to 20.
        Assert.Equal(new[] { "20", "10" }, Buckets("LevelDuration"));
        Assert.Equal(new[] { "20" }, Buckets("RoundDuration"));
    }

    [Fact]
    public void NextLevelStartsTheLongerLevelFromTheOrigin()
    {
        Launch();
        List<Transform> roads = LevelManager.instance.activeRoads.ToList();
        Play("play", "wait 0.1");
        car.transform.position = new Vector3(0, 0, car.finishLine + 0.6f);
        Play("wait 0.02");
        string screen = Play("next");
        Assert.StartsWith("[game] score", screen);
        Assert.Contains("| level 2>3 fill 0.00 |", screen);
        // The next level starts the car back at the origin and uses theme 1 for level 2.
        Assert.Equal(Vector3.zero, car.transform.position);
        Assert.Same(ThemeManager.instance.themes[1].road, ThemeManager.instance.roadMaterial.mainTexture);
        // Every road of level 1 is reused in the longer level 2.
        Assert.Subset(LevelManager.instance.activeRoads.ToHashSet(), roads.ToHashSet());
        Play("wait 0.1");
        Assert.True(car.transform.position.z > 0);
    }

    [Fact]
    public void RetryAndRelaunchShowTheSavedProgress()
    {
        Launch(4, 7, 30);
        Play("play", "wait 0.3");
        PutInTheWay(0);
        Play("wait 0.02");
        // The menu shows the saved last and best scores; the relaunch below reads them back from
        // the same file.
        string menu = "[menu] score 0 | last " + ui.lastScoreOnOver.text + " best 30 | level 4>5 fill 0.00 |";
        Assert.StartsWith(menu, Play("retry"));
        Player.Launch();
        Assert.StartsWith(menu, Player.Screen());
    }

    [Fact]
    public void ResumeActivatesTheAppAgain()
    {
        Launch();
        Play("pause");
        Assert.Single(Events("FB.ActivateApp"));
        Play("resume");
        Assert.Equal(2, Events("FB.ActivateApp").Count);
    }

    [Fact]
    public void DurationsGoToTheFirstBucketNotBelowThem()
    {
        Launch();
        MyGa.instance.RoundDuration(10);
        MyGa.instance.RoundDuration(10.5f);
        MyGa.instance.RoundDuration(500.5f);
        MyGa.instance.LevelDuration(80);
        MyGa.instance.LevelDuration(80.5f);
        // Round buckets go up in tens to 500: 10 stays 10, 10.5 goes to 20 and 500.5 goes past the
        // top. Level buckets stop at 80.
        Assert.Equal(new[] { "10", "20", ">500++" }, Buckets("RoundDuration"));
        Assert.Equal(new[] { "80", ">80++" }, Buckets("LevelDuration"));
    }

    [Fact]
    public void LevelParametersStayInTheirRanges()
    {
        Launch(20);
        Assert.Equal(170, LevelParameters.GetLevelDistance());
        for (int i = 0; i < 300; i++)
        {
            // Three hundred draws check that each random parameter stays within its listed range
            // or set.
            Assert.InRange(LevelParameters.GetVerticleRoadSquence(), 1, 10);
            Assert.InRange(LevelParameters.GetVerticleEmtySquence(), 0, 2);
            Assert.InRange(LevelParameters.GetHowManyCarOnLine(), 1, 3);
            Assert.Contains(LevelParameters.GetMinDistanceBetweenCars(), new[] { 5f, 6f, 7f });
            Assert.Contains(LevelParameters.GetMinCarSpeed(), new[] { 2f, 2.35f, 2.7f });
        }
    }

    [Fact]
    public void LevelInfoCountsAtLeastTheLevelsRows()
    {
        Launch(2);
        for (int i = 0; i < 50; i++)
        {
            Level level = LevelManager.instance.GetLevelInfo();
            Assert.Equal(44, level.distance);
            // A level-2 layout has 44 as its distance and between 44 and 53 rows, always starting
            // with a road row.
            Assert.InRange(level.verticlesRoads.Count, 44, 53);
            Assert.Equal(VerticleType.road, level.verticlesRoads[0].type);
        }
    }

    [Fact]
    public void ClearLevelParksEverythingAndCreateLevelTakesFromThePoolsFirst()
    {
        Launch(3);
        LevelManager levels = LevelManager.instance;
        List<Transform> roads = levels.activeRoads.ToList();
        List<Car> parked = levels.activeCars.ToList();
        levels.ClearLevel();
        Assert.Empty(levels.activeRoads);
        Assert.Empty(levels.activeCars);
        Assert.Equal(roads.ToHashSet(), levels.passiveRoads.ToHashSet());
        // Cleared roads park at -200 and cleared cars at -100, stopped.
        Assert.All(roads, r => Assert.Equal(Vector3.one * -200, r.position));
        Assert.All(parked, c => Assert.False(c.running));
        Assert.All(parked, c => Assert.Equal(Vector3.one * -100, c.transform.position));
        // With UserLevel set to 1, CreateLevel must take only pooled roads and cars: the road
        // count and the set of cars stay the same.
        PlayerPrefs.SetInt("UserLevel", 1);
        levels.CreateLevel();
        Assert.Equal(roads.Count, levels.activeRoads.Count + levels.passiveRoads.Count);
        Assert.Equal(parked.ToHashSet(), levels.activeCars.Concat(levels.passiveCars).ToHashSet());
    }
}
