/*
 * Checks hero skills and the HeroActiveSkillHelper handlers and target finders, imported
 * statically so they are called bare. Each test starts a fresh scene and a battle built from
 * P.Json players. It then sets _x and _y to place troops inside or outside a skill's reach. Hero
 * returns a player's boss troop.
 */
using System.Linq;
using Xunit;
using static HeroActiveSkillHelper;

public class SkillTests
{
    static Troop Hero(int player) { return DFE.instance.GetPlayerSyncData(player).boss; }

    [Fact]
    public void TimeSlowSlowsTheEnemiesItsCircleReaches()
    {
        Scene.New();
        Scene.Battle(P.Json(1, true, 1001, 7, 21), P.Json(2, false, 1013, 1, 31, 32));
        Troop reached = Scene.Units(false)[0];
        reached._x = -6;
        // Zero move speed keeps it where it was placed, so the circle still covers it. The second
        // enemy at x 30 stays outside.
        reached.moveSpeed = 0;
        Scene.Units(false)[1]._x = 30;
        IngamePage.Instance.onRoomSkill(1);
        Program.Run(2);
        // Level 7 slows by evo_real_param[6] and gives it back over RealValue(2, 0.5, 7) = 5 seconds.
        Assert.InRange(reached.speedFactor, 0.4f, 0.42f);
        Assert.Equal(1f, Scene.Units(false)[1].speedFactor);
        Assert.Equal(1f, Scene.Units(true)[0].speedFactor);
        Program.Run(5);
        Assert.Equal(1f, reached.speedFactor, 3);
    }

    [Fact]
    public void DeadOrSilencedHeroMakesNoAttack()
    {
        Scene.New();
        Scene.Battle(P.Json(1, true, 1013, 1, 21), P.Json(2, false, 1013, 1, 31));
        Hero(1).Die();
        SkillSilence(Hero(2), 3f);
        IngamePage.Instance.onRoomSkill(1);
        IngamePage.Instance.onRoomSkill(2);
        Assert.Empty(DFE.instance.attacks);
        // The silenced hero must not enter a skill state either.
        Assert.Null(Hero(2).state);
    }

    [Fact]
    public void HandlersKeepToTheirTroops()
    {
        Scene.New();
        Scene.Battle(P.Json(1, true, 1013, 1, 21), P.Json(2, false, 1013, 1, 31));
        Troop unit = Scene.Units(true)[0], hero = Hero(2);
        SkillSilence(unit, 3f);
        hero.invincible = true;
        SkillSilence(hero, 3f);
        // Silence takes no hold on a plain unit or on an invincible hero.
        Assert.False(unit.silenced || hero.silenced);
        SkillStun(hero, 2f);
        // _slowPct is static and stays at 0.5 for later tests.
        _slowPct = 0.5f;
        SlowdownMoveSpeed(hero, 2f);
        Assert.True(hero.state == null && hero.moveFactor == 1);
        SlowdownMoveSpeed(unit, 2f);
        SlowdownMoveSpeed(unit, 2f);
        // Two move slowdowns do not stack: the factor is 0.5 after both, not 0.25.
        Assert.Equal(0.5f, unit.moveFactor);
        SkillSlowdown(unit, 2);
        SkillSlowdown(unit, 2);
        Assert.Equal(0.65f, unit.speedFactor, 3);
        SkillHideIn(hero, null);
        Assert.True(hero.untargetable);
        SkillHideOut(hero, null);
        Assert.False(hero.untargetable);
        Assert.IsType<AnimState>(hero.state);
    }

    [Fact]
    public void FindersSkipHeroesTheDeadAndTheHidden()
    {
        Scene.New();
        Scene.Battle(P.Json(1, true, 1013, 1), P.Json(2, false, 1013, 1, 31, 32, 33), P.Json(3, false, 1013, 1));
        Hero(2)._x = 3; Hero(2)._y = 4;
        Hero(3)._x = 6; Hero(3)._y = 0;
        Hero(1)._x = 0;
        // Manhattan distance: 7 to (3,4) against 6 to (6,0).
        Assert.Same(Hero(3), FindClosedEnemyHero(Hero(1)));
        Troop[] units = Scene.Units(false).ToArray();
        units[0].Die();
        units[1].untargetable = true;
        // Repeated because the pick is random: the dead unit and the untargetable one must never
        // be chosen.
        for (int i = 0; i < 10; i++) { Assert.Same(units[2], FindRandomEnemyTroop(false)); }
        Assert.Same(units[2], FindRandomEnemyTroop(false, units.ToList()));
        units[2]._x = 2; units[2]._y = 0;
        // Range is inclusive: a unit at distance exactly 2 is found with radius 2 but not with
        // 1.9.
        Assert.Same(units[2], FindRandomEnemyTroopInRange(false, new UnityEngine.Vector2(0, 0), 2));
        Assert.Null(FindRandomEnemyTroopInRange(false, new UnityEngine.Vector2(0, 0), 1.9f));
        units[2].Die();
        Assert.Null(FindRandomEnemyTroop(false, units.ToList()));
    }
}
