/*
 * Tests DamageStatistics. The first test runs a battle and checks each player's recorded damage
 * against the hit points the other side lost, and that a battle after LeaveGame starts again from
 * zero. The second test feeds Collect by hand to check which hits count.
 */
using System.Linq;
using Xunit;
using static DamageStatistics;

public class DamageTests
{
    [Fact]
    public void UnitHitsReachTheTotalsAndHeroHitsDoNot()
    {
        Scene.New();
        Scene.Battle(P.Json(1, true, 1013, 1, 21, 22), P.Json(2, false, 1013, 1, 31));
        Troop[] left = Scene.Units(true).ToArray();
        Troop right = Scene.Units(false)[0];
        Program.Run(18);
        DamageStatistics stats = Singleton<DamageStatistics>.Instance;
        Assert.True(DFE.instance.GetPlayerSyncData(2).boss.hp < 1000);
        // Attack type 1 on 2 is MOST, 2 on 1 is LEAST.
        Assert.Equal(100 - right.hp, stats.GetDamage(1, DamageType.MOST));
        Assert.Equal(200 - left.Sum(t => t.hp), stats.GetDamage(2, DamageType.LEAST));
        Assert.Equal("0", stats.GetDamageStr(3, DamageType.MOST));
        DFE.instance.LeaveGame(true);
        Scene.Battle(P.Json(1, true, 1013, 1, 21), P.Json(2, false, 1013, 1, 31));
        Assert.Equal(0, stats.GetDamage(1, DamageType.MOST));
    }

    [Fact]
    public void CollectRules()
    {
        Scene.New();
        Scene.Battle(P.Json(1, true, 1013, 1, 21, 33), P.Json(2, false, 1013, 1, 31, 32));
        Troop[] a = Scene.Units(true).ToArray(), b = Scene.Units(false).ToArray();
        DamageStatistics stats = new DamageStatistics();
        stats.Collect(a[1], b[0], 5);
        stats.Collect(b[0], a[1], 5);
        stats.Collect(DFE.instance.GetPlayerSyncData(1).boss, b[0], 5);
        b[1].antiType = 7;
        stats.Collect(a[0], b[1], 5);
        stats.Collect(a[0], b[0], 12.9f);
        // Only the last Collect reaches player 1's total, and the hits from a[1], from the boss
        // and on b[1] after its antiType change add nothing. The string form gives 12.9 as 12.
        Assert.Equal(12.9f, stats.GetDamage(1, DamageType.MOST));
        Assert.Equal("12", stats.GetDamageStr(1, DamageType.MOST));
        // b[0]'s hit on a[1] is not counted either.
        Assert.Equal(0, stats.GetDamage(2, DamageType.LEAST));
    }
}
