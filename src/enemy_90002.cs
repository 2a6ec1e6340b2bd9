/*
 * Turret-style enemy that cycles random firing patterns. Each cycle waits 2 s, fires its current
 * pattern for 4 s, then randomStart picks a different pattern.
 */
using System;
using UnityEngine;
using Spine;

public class enemy_90002 : EnemyMenuView
{
    int angle = 0;
    /// <summary>
    /// Counts down only after idleTime is used up, because the idle branch returns first.
    /// </summary>
    float stateTime = 4;
    float idleTime = 2;
    float dtime = 0, dtime2 = 0;
    int skillid, lastSkillid;
    public override void InitializeData()
    {
        randomStart();
    }

    public override void FixedUpdateData(float dt)
    {
        if (idleTime > 0)
        {
            idleTime -= dt;
            return;
        }
        Vector2 dir;
        // 10012 aims at the player every 0.2 s; 10013 aims every step and leaves the rate to the
        // shooter's cooldown.
        if (skillid == 10012)
        {
            dtime += dt;
            if (dtime > 0.2f)
            {
                dtime = 0;
                var v = BattleManagers.Instance.player.position - _transform.position;
                dir = v.normalized;
                playSkill(skillid, dir);
            }
        }
        if (skillid == 10013)
        {
            var v = BattleManagers.Instance.player.position - _transform.position;
            dir = v.normalized;
            playSkill(skillid, dir);
        }
        if (skillid == 10014)
        {
            // A ring is 15 shots 24 degrees apart, covering 360 degrees. dtime rises twice as
            // fast, giving one ring every 0.5 s, and the 9-degree offset per step makes successive
            // rings rotate.
            angle += 9;
            dtime += dt * 2;
            if (dtime > 1)
            {
                dtime = 0;
                for (int i = 0; i < 15; i++)
                {
                    var v = Quaternion.AngleAxis(24 * i + angle, new Vector3(0, 0, 1)) * Vector3.right;
                    v = v.normalized;
                    playSkill(skillid, v);
                }
            }
        }
        // Four 10014 shots 90 degrees apart every 0.2 s, turning 18 degrees per volley into a
        // spiral.
        if (skillid == 10015)
        {
            dtime += dt;
            if (dtime > 0.2f)
            {
                dtime = 0;
                angle += 18;
                for (int i = 0; i < 4; i++)
                {
                    var v = Quaternion.AngleAxis(90 * i + angle, new Vector3(0, 0, 1)) * Vector3.right;
                    playSkill(10014, v.normalized);
                }
            }
        }

        stateTime -= dt;
        if (stateTime <= 0)
        {
            stateTime = 4;
            randomStart();
        }
    }

    public void randomStart()
    {
        angle = 0;
        idleTime = 2;
        dtime = 0;
        var pick = UnityEngine.Random.Range(0, 4);
        if (pick == 0)
        {
            skillid = 10012;
        }
        if (pick == 1)
        {
            skillid = 10013;
        }
        if (pick == 2)
        {
            skillid = 10014;
        }
        if (pick == 3)
        {
            skillid = 10015;
        }
        // A repeat of the last pattern is re-rolled, so consecutive patterns always differ;
        // lastSkillid starts at 0, which matches no pattern.
        if (lastSkillid == skillid)
        {
            randomStart();
            return;
        }
        lastSkillid = skillid;
    }
}
