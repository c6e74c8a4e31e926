/*
 * xUnit tests for the tower code. One test builds a single-tower scene as the example program
 * does, drives its frames by hand, and checks the built objects and the UI text. The others check
 * range validation, FindValid's filters, the queue's Pop, Pillar growth and side advice, and the
 * angle round trip.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TowerTests {
    Util u = new Util();

    static void Set(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    [Fact]
    public void SceneGrowsDecoratesAndReportsItsTowers() {
        GameObject terrain = new GameObject("Terrain");
        RandomTerrainGen towers = terrain.AddComponent<RandomTerrainGen>();
        Set(towers, "Towers", new[] { new TowerParameters {
            PathPrefab = new GameObject("Path"), PillarPrefab = new GameObject("Pillar"),
            PillarVisualParameters = new PillarVisualParameters { CapPrefab = new GameObject("Cap") }
        } });
        Set(towers, "Steps", 5);
        PlayerObserver observer = new GameObject("Player").AddComponent<PlayerObserver>();
        GameObject ui = new GameObject("UI");
        Text text = ui.AddComponent<Text>();
        UI panel = ui.AddComponent<UI>();
        Set(panel, "Info", text);
        Set(panel, "Player", observer);
        Set(panel, "Towers", towers);

        terrain.SendMessage("Start");
        // Six Update calls on the terrain give five growth steps and then decoration; the player
        // and the UI never get Start or Update.
        for (int frame = 0; frame <= 5; frame++) terrain.SendMessage("Update");
        ui.SendMessage("OnGUI");

        Transform tower = terrain.transform.GetChild(0);
        int paths = 0, pillars = 0;
        for (int i = 0; i < tower.childCount; i++) {
            Transform built = tower.GetChild(i);
            // Only children named exactly "Path" count as paths. Every other child counts as a
            // pillar and must carry its cap as its first child.
            if (built.gameObject.name == "Path") paths++;
            else {
                pillars++;
                Assert.Equal("Cap", built.GetChild(0).gameObject.name);
            }
        }
        Assert.True(paths >= 6);
        Assert.Contains(observer.report(), text.text);
        Assert.Contains(paths + " paths, ", text.text);
        Assert.Contains(pillars + " pillars", text.text);
    }

    [Fact]
    public void InitializeRefusesARangeUpsideDown() {
        TowerGenerator tower = new GameObject("Tower").AddComponent<TowerGenerator>();
        TowerParameters p = new TowerParameters { Slope = new FloatRange(25, 5) };
        Assert.Contains("Slope", Assert.Throws<ArgumentException>(() => tower.Initialize(p)).Message);
    }

    Pillar AddPillar(PillarChoices choices, float bearing, float reach, float bottom) {
        // A null cylinder is enough here because FindValid never touches Cylinder. Each pillar has
        // thickness 1 and a Top equal to its bottom.
        Pillar q = new Pillar(new PillarParameters(), null, u.angleToUnitVector2(bearing) * reach, 1, bottom, bottom);
        choices.Add(q);
        return q;
    }

    [Fact]
    public void FindValidKeepsPillarsWithinReachTurnAndHeight() {
        TowerParameters p = new TowerParameters();
        PillarChoices choices = new PillarChoices(new PillarChoiceParameters(p), p.PillarVisualParameters);
        // With default parameters the clearance is 1.2. Reach 5 gives a tangent of about 4.85,
        // inside Shadow 3–8, while reach 20 gives about 19.96, beyond it. The bottom-10 pillar
        // differs from left only in height, so the slope limits reject it.
        Pillar left = AddPillar(choices, 60, 5, 1);
        Pillar right = AddPillar(choices, -60, 5, 1);
        AddPillar(choices, 60, 20, 1); // out of reach
        AddPillar(choices, 60, 5, 10); // too high

        Assert.Equal(new[] { left }, choices.FindValid(new Sequence(0, new Vector3(0, 0, 0), true)));
        // From angle 360 going right, the pillar at -60 gives a turn of -60, negated to 60 and
        // inside 30–90. The one at 60 ends at -60 and is rejected.
        Assert.Equal(new[] { right }, choices.FindValid(new Sequence(360, new Vector3(0, 0, 0), false)));
    }

    [Fact]
    public void QueuePopsTheLowestBranchAndKeepsIt() {
        SequencePriorityQueue queue = new SequencePriorityQueue();
        queue.Push(new Sequence(0, new Vector3(0, 5, 0), true));
        Sequence lowest = new Sequence(0, new Vector3(0, 2, 0), true);
        queue.Push(lowest);

        Assert.Same(lowest, queue.Pop());
        // Pop does not remove the branch, so both stay queued.
        Assert.Equal(2, queue.Count);
    }

    [Fact]
    public void PillarOnlyGrowsUpAndRecommendsTheSideOfItsVisits() {
        Pillar q = new Pillar(new PillarParameters(), new GameObject("Pillar"), new Vector2(1, 2), 1, 3, 3);
        q.NewTop(7);
        q.NewTop(5);
        Assert.Equal(7, q.Top);
        // Bottom 3 and top 7 put the centre at 5 and the y scale at (7 - 3) / 2 = 2, and NewTop(5)
        // changed neither.
        Assert.Equal(5, q.Cylinder.transform.position.y);
        Assert.Equal(2, q.Cylinder.transform.localScale.y);

        Assert.True(q.RecommendDirection(true));
        q.Visit(false);
        Assert.False(q.RecommendDirection(true));
    }

    [Theory]
    [InlineData(30)]
    [InlineData(120)]
    [InlineData(210)]
    [InlineData(300)]
    public void Vector2ToAngleGivesBackTheAngleInEachQuadrant(float angle) {
        // Values are compared to three decimal places, which allows for small float error.
        Assert.Equal(angle, u.vector2ToAngle(u.angleToUnitVector2(angle)), 3);
    }
}
