/*
 * Static helpers for hero active skills. DoActiveSkill looks up the hero's active skill by
 * troopId, sets up the skill HUD, hands off to the matching Skill class's InitAttack and then, if
 * the camera is following, locks and zooms it on the hero. The (Troop, object) methods are step
 * handlers that attacks call with a boxed parameter, as Skill1001 does with SkillSlowdown; several
 * of them find or obtain a pooled troop component or state and re-initialise it. The target
 * finders pick opposing heroes or troops from DFE's team lists, and SyncSkillEntity replays
 * another player's skill results from network ids and coordinates.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

public class HeroActiveSkillHelper
{
	/// <summary>
	/// Slow percentage handed to every MoveSlowdown.Init in SlowdownMoveSpeed; being static,
	/// whatever value it holds at call time applies to every target.
	/// </summary>
	public static float _slowPct;
    public static void DoActiveSkill(Troop hero)
    {
        // Only a living hero (isBoss) can cast; any other troop returns before the HUD or camera
        // are touched.
        if(hero == null || !hero.isBoss || !hero.isAlive) { return; }
        // Left-side heroes face -1 and right-side heroes +1 for the cast.
        hero.faceDirection = hero.isLeft ? -1 : 1;
        IngamePage.Instance.skill_hud.Init(hero.troopId, hero.skillLv);

        // The skill is resolved from the hero's troopId, so each hero type has exactly one active
        // skill.
        ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(hero.troopId);
        // Each known skill id maps to its own Skill class; an unknown id returns from the final
        // else, so the camera below is only moved when a skill actually started.
        if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_TIME_SLOW)
        { 
            Skill1001.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_CHARGE_ATTACK)
        {
            Skill1002.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_SHURIKEN)
        {
            Skill1003.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_SWORD_SPIRIT)
        {
            Skill1004.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_DRAGON)
        {
            Skill1005.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_FALLING_STONE)
        {
            Skill1006.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_TORNADO)
        {
            Skill1007.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_THUNDER_CLAP)
        {
            Skill1008.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_GATE_OF_BABYLON)
        {
            Skill1009.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_1010)
        {
            Skill1010.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_1011)
        {
            Skill1011.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_1012)
        {
            Skill1012.InitAttack(hero);
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_1013)
        {
            Skill1013.InitAttack(hero);
        }
        else
        {
            return;
        }
      
        // Camera lock, the PPM value 400 and the 0.2 look-at apply only in follow mode; Skill1001
        // later sets the value to 200 and unlocks the camera in its step callbacks.
        if (GameCamera.instance.follow)
        {
            GameCamera.instance.SkillLockCamera(hero.playerID);
            GameCamera.instance.SkillSetPPM(hero.playerID, 400);
            GameCamera.instance.SkillLookAt(hero.playerID, hero.transform.position, 0.2f);
        }
    }

    /// <summary>
    /// offset holds x, y and z relative to the hero and needs at least three entries; x is mirrored
    /// for left-side heroes, e.g. offset {1, 2, 0} on a left hero spawns the flash at _x - 1, _y +
    /// 2.
    /// </summary>
    public static void CreateFlashVFX(Troop hero,float[] offset)
    {
        float x_offset = hero.isLeft ? -offset[0] : offset[0];
        AnimObj vfx = AnimObj.Init("VFX", "skill_flash", hero._x + x_offset, hero._y + offset[1], hero.z + offset[2], -1f);
        vfx.faceDirection = hero.faceDirection;
        SoundManager.PlaySFX("Sounds/sfx/hero_skill");
    }

    /// <summary>
    /// Step handler for the time-slow skill; level is the boxed int skill level and is unboxed with
    /// (int), so any other boxed type throws.
    /// </summary>
    public static void SkillSlowdown(Troop target, object level)
    {
        if (target == null) { return; }
        // Reuses an existing Slowdown after rolling it back, so a repeated hit re-initialises one
        // component instead of pushing a second.
        Slowdown state = target.FindTroopComponent(typeof(Slowdown)) as Slowdown;
        if (state == null)
        {
            state = PoolBase<Slowdown>.Obtain();
            target.PushTroopComponent(state);
        }
        else
        {
            state.Rollback();
        }

        // Values always come from the time-slow skill entry, whichever hero's attack invoked the
        // handler.
        ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(ActiveSkillInfo.ACT_SKI_TIME_SLOW);
        // The skill's damage and damage_add fields are used here as the slow duration at this
        // level.
        float time = ActiveSkillInfo.RealValue(skillInfo.damage, skillInfo.damage_add, (int)level);
        // evo_real_param is indexed by level - 1, so level must be at least 1 and no larger than
        // the array length.
        float spd = skillInfo.evo_real_param[(int)level - 1];
        // The last argument is the reciprocal of the duration, e.g. a time of 2 gives 0.5.
        state.Init(target, spd, time, 1 / time);
    }

    /// <summary>
    /// time must be a boxed float; unboxing a boxed int or double with (float) throws.
    /// </summary>
    public static void SkillSilence(Troop target, object time)
    {
        if (target == null) { return; }
        // Only heroes that are not invincible get silenced; regular troops are ignored.
        if (!target.isBoss) { return; }
        if (target.invincible) { return; }

        float sec = (float)time;
        Silencing state = target.FindTroopComponent(typeof(Silencing)) as Silencing;
        // Unlike SkillSlowdown, an existing Silencing is re-initialised without a Rollback.
        if (state == null)
        {
            state = PoolBase<Silencing>.Obtain();
            target.PushTroopComponent(state);
        }
        state.Init(target, sec);
    }

    /// <summary>
    /// Shows the passed AnimObj if there is one, sets the camera PPM value to 200 for the target's
    /// player and puts the target into a Hiding component; SkillHideOut reverses it.
    /// </summary>
    public static void SkillHideIn(Troop target, object obj)
    {
        if (target == null) { return; }
        if (!target.isBoss) { return; }

        AnimObj entity = obj as AnimObj;
        if (entity != null) entity.gameObject.SetActive(true);
        
        GameCamera.instance.SkillSetPPM(target.playerID, 200);

        Hiding state = target.FindTroopComponent(typeof(Hiding)) as Hiding;
        if (state == null)
        {
            state = PoolBase<Hiding>.Obtain();
            target.PushTroopComponent(state);
        }
        state.Init(target);
    }

    public static void SkillHideOut(Troop target, object obj)
    {
        if (target == null) { return; }
        if (!target.isBoss) { return; }

        // Destroys the AnimObj shown by SkillHideIn, ends the Hiding component if present and
        // switches the target to a "land" animation state.
        AnimObj entity = obj as AnimObj;
        if (entity != null) entity.destroyGameObject("Prefabs/AnimObj");

        Hiding state = target.FindTroopComponent(typeof(Hiding)) as Hiding;
        if (state != null)
        {
            state.Leave();
        }

        // AnimState comes from StateBase's pool, with a new instance as fallback when the pool
        // returns null.
        AnimState state2 = StateBase.Obtain(typeof(AnimState)) as AnimState;
        if (state2 == null)
        {
            state2 = new AnimState();
        }
        state2.Init(target, new string[] { "land" });
        state2.SetTime(new float[] { -1 });
        target.SwitchState(state2);
    }

    /// <summary>
    /// Activates the AnimObj passed as obj; anything else is ignored.
    /// </summary>
    public static void SkillAnimOn(Troop target, object obj)
    {
        AnimObj entity = obj as AnimObj;
        if (entity != null) entity.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the AnimObj passed as obj through the "Prefabs/AnimObj" path; anything else is
    /// ignored.
    /// </summary>
    public static void SkillAnimOff(Troop target, object obj)
    {
        AnimObj entity = obj as AnimObj;
        if (entity != null) entity.destroyGameObject("Prefabs/AnimObj");
    }

    /// <summary>
    /// The Attack comes from obj, not from target; its camera focus is turned off with
    /// SetCameraFocus(false, 0, 0.06f), and a non-Attack obj is ignored.
    /// </summary>
    public static void SkillCameraFollowOff(Troop target, object obj)
    {
        Attack entity = obj as Attack;
        if (entity != null) entity.SetCameraFocus(false, 0, 0.06f);
    }

    /// <summary>
    /// Destroys every TornadoObj in the passed list and then clears it, so a second call with the
    /// same list does nothing.
    /// </summary>
    public static void SkillTornadoHide(Attack atk, object list)
    {
        List<TornadoObj> p = list as List<TornadoObj>;
        if (p != null)
        {
            for (int i = 0; i < p.Count; ++i)
            {
                TornadoObj entity = p[i];
                entity.DestroyObject();
            }
            p.Clear();
        }
    }

    /// <summary>
    /// Stuns only non-boss troops, by replacing the troop's current state through SwitchState
    /// rather than adding a component; time must be a boxed float.
    /// </summary>
    public static void SkillStun(Troop target, object time)
    {
        if (target == null) { return; }
        if (target.isBoss) { return; }
        float sec = (float)time;
        StunState state = StateBase.Obtain(typeof(StunState)) as StunState;
        if (state == null)
        {
            state = new StunState();
        }
        state.Init(target, sec);
        target.SwitchState(state);
    }

    /// <summary>
    /// Non-boss counterpart of SkillSlowdown for movement: an existing MoveSlowdown is rolled back
    /// and re-initialised, using the static _slowPct.
    /// </summary>
    public static void SlowdownMoveSpeed(Troop target, object time)
    {
        if (target == null) { return; }
        if (target.isBoss) { return; }

        float sec = (float)time;
        MoveSlowdown state = target.FindTroopComponent(typeof(MoveSlowdown)) as MoveSlowdown;
        if (state == null)
        {
            state = PoolBase<MoveSlowdown>.Obtain();
            target.PushTroopComponent(state);
        }
        else
        {
            state.Rollback();
        }
		state.Init(target, sec, _slowPct);
    }

    /// <summary>
    /// Returns the living boss on the opposite side with the smallest Manhattan distance (|dx| +
    /// |dy|), or null if none; a strict comparison means a tie keeps the earlier player.
    /// </summary>
    public static Troop FindClosedEnemyHero(Troop selfHero)
    {
        Troop hero = null;
        float minDis = float.MaxValue;
        bool selfLeft = selfHero.isLeft;

        for (int i = 0; i < DFE.instance.playerSyncDataDic.Count; i++)
        {
            // Players are looked up by position 1 to Count, not by player id.
            PlayerSyncData player = DFE.instance.GetPlayerSyncDataByPos(i + 1);
            if (player == null || player.boss == null || !player.boss.isAlive) { continue; }

            // Same side counts as self, so teammates' heroes are skipped as well as this hero.
            bool isSelf = selfLeft == player.boss.isLeft;
            if (isSelf) { continue; }


            float dis = Mathf.Abs(player.boss._x - selfHero._x) +
                        Mathf.Abs(player.boss._y - selfHero._y);
            if (dis < minDis)
            {
                hero = player.boss;
                minDis = dis;
            }
        }
        return hero;
    }

    /// <summary>
    /// Starts at a random offset and walks the team circularly, returning the first living,
    /// targetable, non-boss troop or null; findInLeft selects teamA, otherwise teamB.
    /// </summary>
    public static Troop FindRandomEnemyTroop(bool findInLeft)
    {
        List<Troop> orginTroops = findInLeft ? DFE.instance.teamA : DFE.instance.teamB;
        int r = UnityEngine.Random.Range(0, orginTroops.Count - 1);
        for (int i = 0; i < orginTroops.Count; i++)
        {
            // The modulo wraps the scan, e.g. Count 5 and r 3 visit indices 3, 4, 0, 1, 2.
            int index = (i + r) % orginTroops.Count;
            var temp = orginTroops[index];

            if (temp == null) { continue; }
            if (!temp.isAlive) { continue; }
            if (temp.untargetable) { continue; }
            if (temp.isBoss) { continue; }
            return temp;
        }
        return null;
    }
    public static Troop FindTestEnemyTroop(bool findInLeft)
    {
        List<Troop> orginTroops = findInLeft ? DFE.instance.teamA : DFE.instance.teamB;
        Troop find = null;
        // Picks the eligible troop with the highest _y; on ties the later one in the list wins.
        float max_y = -99f;
        orginTroops.ForEach(
            (Troop temp)=>{
                if (temp.isAlive && !temp.untargetable && !temp.isBoss)
                {
                    // max_y starts at -99, so a troop whose _y is below -99 is never picked.
                    if (temp._y >= max_y)
                    {
                        find = temp;
                        max_y = temp._y;
                    }
                }
            });
        return find;
    }

    /// <summary>
    /// Prefers eligible troops that are not in excludeTroops; if every eligible troop is excluded
    /// it falls back to all eligible ones, so exclusion is only a preference and null comes back
    /// only when none are eligible.
    /// </summary>
    public static Troop FindRandomEnemyTroop(bool findInLeft, List<Troop> excludeTroops)
    {
        List<Troop> orginTroops = findInLeft ? DFE.instance.teamA : DFE.instance.teamB;
        List<Troop> troops = new List<Troop>();
        List<Troop> all_troops = new List<Troop>();
        orginTroops.ForEach(
            (Troop temp) =>
            {
                if (temp.isAlive && !temp.untargetable && !temp.isBoss)
                {
                    // excludeTroops must not be null, since IndexOf is called on it for every
                    // eligible troop.
                    if (excludeTroops.IndexOf(temp) == -1)
                    {
                        troops.Add(temp);
                    }
                    all_troops.Add(temp);
                }
    });
        if (troops.Count == 0)
        {
            all_troops.ForEach(
            (Troop t) =>
            {
                troops.Add(t);
            });
        }
        if (troops.Count == 0)
        {
            return null;
        }
        // The int overload of Random.Range excludes the max, so any index from 0 to Count - 1 can
        // be drawn.
        return troops[UnityEngine.Random.Range(0, troops.Count)];
    }

    /// <summary>
    /// Same circular scan as FindRandomEnemyTroop, but the troop must also lie within r of origin;
    /// squared distances are compared to avoid a square root, e.g. r 2 with dx 1, dy 1 gives 2
    /// &lt;= 4 and qualifies.
    /// </summary>
    public static Troop FindRandomEnemyTroopInRange(bool findInLeft, Vector2 origin, float r)
    {
        List<Troop> orginTroops = findInLeft ? DFE.instance.teamA : DFE.instance.teamB;
        int ind = UnityEngine.Random.Range(0, orginTroops.Count - 1);
        float rr = r * r;
        for (int i = 0; i < orginTroops.Count; i++)
        {
            int index = (i + ind) % orginTroops.Count;
            var temp = orginTroops[index];

            if (!temp.isAlive) { continue; }
            if (temp.untargetable) { continue; }
            if (temp.isBoss) { continue; }

            float dx = temp._x - origin.x;
            float dy = temp._y - origin.y;
            if (dx * dx + dy * dy <= rr)
                return temp;
        }
        return null;
    }

    /// <summary>
    /// Replays another player's skill on this client: targets are enemy net ids, paramArray holds
    /// (x, y) pairs and troopArray holds unit ids; damage is computed from the boss's skill level
    /// and the skill id picks lightning, meteors or summons.
    /// </summary>
    public static void SyncSkillEntity(int playerID, int[] targets, int[] troopArray = null, float[] paramArray = null)
    {
        PlayerSyncData data = DFE.instance.GetPlayerSyncData(playerID);
        if (data == null || data.boss == null) { return; }
        ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(data.boss.troopId);

        // On the room master a call without troopArray returns here, before any damage is
        // computed.
        if (RoomData.isRoomMaster && troopArray == null) return;

        int damage = Mathf.FloorToInt(ActiveSkillInfo.RealValue(
                skillInfo.damage,
                skillInfo.damage_add, data.boss.skillLv));

        // Enemies are the team opposite the casting boss.
        List<Troop> eTroops = data.boss.isLeft ? DFE.instance.teamB : DFE.instance.teamA;

        if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_THUNDER_CLAP)
        {
            // Lightning, like the meteors below, is only replayed on clients that are not the room
            // master.
            if (!RoomData.isRoomMaster)
            {
                float x = 0;
                float y = 0;
                if (targets != null)
                {
                    for (int i = 0; i < targets.Length; i++)
                    {
                        Troop target = eTroops.Find(m => m.netId == targets[i]);
                        if (target != null)
                        {
                            Attack.InitAttackLightning(data.boss, target, damage, skillInfo.paramDic.GetValue<float>("time", 0), skillInfo.area);
                            x = target._x;
                            y = target._y;
                        }
                    }
                }
                
                if (paramArray != null)
                {
                    // Values are read as (x, y) pairs; the loop stops at Length - 1, so an odd
                    // trailing value is skipped.
                    for (int i = 0; i < paramArray.Length - 1; i = i + 2)
                    {
                        x = paramArray[i];
                        y = paramArray[i + 1];
                        Attack.InitAttackLightning(data.boss, x, y, damage, skillInfo.paramDic.GetValue<float>("time", 0), skillInfo.area);
                    }
                }
                
                if (troopArray != null)
                {
                    // troopArray is read as (netId, entityId) pairs; each created unit is placed
                    // at the last paramArray pair if any, otherwise at the last found target,
                    // otherwise at (0, 0).
                    for (int i = 0; i < troopArray.Length - 1; i = i + 2)
                    {
                        int t_netID = troopArray[i];
                        int t_entityID = troopArray[i + 1];
                        Troop t = DFE.instance.CreateUnit(data, t_entityID, t_netID);
                        t.x = x;
                        t.y = y;
                    }
                }
            }
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_FALLING_STONE)
        {
            if (!RoomData.isRoomMaster)
            {
                if (targets != null)
                {
                    for (int i = 0; i < targets.Length; i++)
                    {
                        Troop target = eTroops.Find(m => m.netId == targets[i]);
                        if (target != null)
                        {
                            Attack.InitAttackMeteor(data.boss, target, damage);
                        }
                    }
                }
                if (paramArray != null)
                {
                    for (int i = 0; i < paramArray.Length - 1; i = i + 2)
                    {
                        float x = paramArray[i];
                        float y = paramArray[i + 1];
                        Attack.InitAttackMeteor(data.boss, x, y, damage);
                    }
                }
            }
        }
        else if (skillInfo.skillID == ActiveSkillInfo.ACT_SKI_1011)
        {
            // One pooled EnetityInfo built from data.heroSkillLv serves every summon and is
            // released after the loop; this branch also runs on the room master when troopArray is
            // given.
            EnetityInfo skullKnight = GetSummonEntity(skillInfo.skillID, data.heroSkillLv);
            Troop target = null;
            int totTar = targets == null ? 0 : targets.Length;
            int totSum = troopArray == null ? 0 : troopArray.Length;

            // One summon per troopArray entry; summon i is aimed at the troop matching targets[i]
            // when that exists, otherwise its target is null.
            for (int i = 0; i < totSum; ++i)
            {
                target = null;

                #region 寻找召唤目标
                if (i < totTar)
                {
                    target = eTroops.Find(m => m.netId == targets[i]);
                }
                #endregion

                Troop summon = SummonState.SummonEntity(playerID, troopArray[i], skullKnight, target);
                SummonState.AddSummonState(summon);
                SummonState.AddLifeTime(summon, skillInfo.paramDic.GetValue<float>("time", 0));
            }
            skullKnight.Release();
        }
    }

    /// <summary>
    /// Builds a pooled EnetityInfo for the summoned unit: hp and move speed come from paramDic with
    /// defaults 4000 and 2, both damages from RealValue at skillLV, range and weapon speed from
    /// area and speed, and the rest is fixed. Returns null when the skill is missing; the caller
    /// releases the result, as SyncSkillEntity does.
    /// </summary>
    public static EnetityInfo GetSummonEntity(int skillID, int skillLV)
    {
        ActiveSkillInfo skillInfo = Singleton<HeroSkillProperty>.Instance.GetHeroActiveSkill(skillID);
        if (skillInfo == null) { return null; }

        //召唤数据
        EnetityInfo skullKnight = EnetityInfo.Obtain();
        skullKnight.name = "SkullKnight";
        skullKnight.id = 33;
        skullKnight.damageType = 0;
        skullKnight.hidden = true;
        skullKnight.antiType = 1;
        skullKnight.cost = 0;
        skullKnight.income = 0;
        skullKnight.population = 0;
        skullKnight.hp = skillInfo.paramDic.GetValue<int>("hp", 4000);
        skullKnight.armorTypeID = 1;
        skullKnight.armor = 0;
        skullKnight.moveSpeed = skillInfo.paramDic.GetValue<float>("move_spd", 2);
        skullKnight.damage1 = skullKnight.damage2 = Mathf.FloorToInt(
                ActiveSkillInfo.RealValue(skillInfo.damage,
                skillInfo.damage_add, skillLV));
        skullKnight.range = skillInfo.area;
        skullKnight.weaponSpeed = skillInfo.speed;
        skullKnight.critical = 0;
        skullKnight.dodge = 0;
        skullKnight.anti_dodge = 0;
        skullKnight.anti_cri = 0;
        skullKnight.anti_cri_damage = 0;
        skullKnight.ss = skullKnight.wss = skullKnight.hwss = skullKnight.spDesc = "";
        skullKnight.chip = 0;
        skullKnight.antagonism = 0;
        skullKnight.glyphsLv = 0;

        // The summoned unit's skill is given as a JSON string.
        skullKnight.PushSkill("{\"id\":3}");

        return skullKnight;
    }
}
