/*
 * Drives one configured skill shot from spawn to end. inifBullet reads this spell level's entry in
 * _bulletCfg and spawns either one pooled bullet or an emitter whose child slots each get a
 * bullet. It wires their trigger callbacks and sets up the movement mode. Update is then called
 * each tick with dt: it moves the shot by bulletType (straight, circling, homing or parabolic),
 * counts bulletTime down, lets detectionBullet switch modes or end the shot, and lets wall end or
 * bounce it against scene layers. Contact callbacks cast a new SkillSpell on the touched role, and
 * once _end is set Update does nothing.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class NormalBullet : SkillBullet
{
    /// <summary>
    /// Set once the prop1001 return leg has started, so the return happens only once and no homing
    /// target is picked up afterwards.
    /// </summary>
    bool isprop1001;
    /// <summary>
    /// globalID of the role being homed on; 0 means no target, which lets detectionBullet look for
    /// one.
    /// </summary>
    int prop1006Roleid;
    /// <summary>
    /// Moving centre for bulletType 1: starts at _rolePos and advances by the same step as the
    /// bullet, so the bullet orbits a point that itself travels along _targetPos.
    /// </summary>
    Vector3 basePos;
    public int bulletType = 0; //子弹行进方式  0直线,1角速度环绕角色, 2追踪,3抛物线
    public BulletEndEnum bulletEndType = BulletEndEnum.stop; //子弹结束行为
    public int bulletHitType; //穿透
    /// <summary>
    /// Launch velocity for bulletType 3, set once in inifBullet from Power and Angle; it stays
    /// fixed while GravitySpeed grows.
    /// </summary>
    private Vector3 MoveSpeed; // 物体的运动速度
    private Vector3 GravitySpeed = Vector3.zero; // 垂直方向上受到的重力的速度
    /// <summary>
    /// Parabola tuning: Power is launch speed, Angle the launch angle in degrees (negated for a
    /// rightward shot), Gravity the vertical acceleration.
    /// </summary>
    public float Power = 8;
    public float Angle = -45;
    public float Gravity = -10;
    /// <summary>
    /// Seconds of parabolic flight so far; parabola multiplies it by Gravity to get the current
    /// vertical speed.
    /// </summary>
    float flightTime;
    Vector3 currentAngle;//物体的欧拉角度
    
    float MaximumRotationSpeed = 15; //追踪子弹最大拐弯速度
    /// <summary>
    /// Bounce cooldown in seconds after a prop1003 reflection; while above 0 the raycast checks in
    /// wall return early.
    /// </summary>
    float noCollision;

    /// <summary>
    /// Called from inifSkillBullet after speed, range, bulletTime, the prop flags and _targetPos
    /// are set; every lookup uses entry _spellNum - 1, so _spellNum is 1-based.
    /// </summary>
    public override void inifBullet()
    {
        // An empty bullet_control_url selects a single bullet; otherwise it names an emitter
        // prefab.
        var bulletControlUrl = ((JValue) _bulletCfg[_spellNum - 1]["bullet_control_url"]).ToString();
        var bulleturl = ((JValue) _bulletCfg[_spellNum - 1]["bulleturl"]).ToString();
        bulletType = _bulletCfg[_spellNum - 1]["bullet_type"].Value<int>();
        bulletEndType = (BulletEndEnum)_bulletCfg[_spellNum - 1]["bullet_end_type"].Value<int>();
        bulletHitType = _bulletCfg[_spellNum - 1]["bullet_hit_type"].Value<int>();
        

        //是否存在子弹群
        if (bulletControlUrl != "")

        {
            // Group shot: _transform is the emitter, rotated so its local +x points along
            // _targetPos and placed at the caster; each slot listed in BulletMenuView.bulletObj
            // gets its own pooled bullet.
            _transform = PoolBeManager.Instance.spawnObj("Prefab/bullet/emitter",
                bulletControlUrl);
            _transform.SetParent(GameObject.Find("bullet").transform);
            _transform.rotation = Quaternion.FromToRotation(Vector3.right, _targetPos);
            _transform.position = _rolePos;

            var bulletMenu = _transform.GetComponent<BulletMenuView>();
        

            // Each child is parented to its slot and copies its rotation and position, so the
            // emitter layout decides where the bullets start; these children, not _transform, are
            // the entries of _bulletList.
            for (int i = 0; i < bulletMenu.bulletObj.Count; i++)
            {
                var bulletObj = PoolBeManager.Instance.spawnObj("Prefab/bullet", bulleturl);
                bulletObj.SetParent(bulletMenu.bulletObj[i].transform);
                bulletObj.rotation = bulletMenu.bulletObj[i].transform.rotation;
                bulletObj.position = bulletMenu.bulletObj[i].transform.position;
                specialEffectsSize(bulletObj);
                if (bulletObj.GetComponent<Player1001BulletObj>()!=null)
                {
                    // The particle lifetime follows the flight time, doubled under prop1001
                    // because detectionBullet then adds a return leg of another range / speed
                    // seconds.
                    bulletObj.GetComponent<Player1001BulletObj>().inif(BattleManagers.Instance.player,prop1001?bulletTime*2:bulletTime);
                }
                var bulletTrigger = bulletObj.GetComponent<BulletTriggerBase>();
                // Both callbacks receive the child transform, which lets bulletEnd remove just
                // that child from _bulletList.
                bulletTrigger.ControllerCollider = onControllerCollider;
                bulletTrigger.ControllerQuitCollider = onControllerQuitCollider;

                _bulletList.Add(bulletObj);
            }
        }
        else
        {
            // Single shot: _transform is itself the bullet and also the only entry of _bulletList.
            _transform = PoolBeManager.Instance.spawnObj("Prefab/bullet", bulleturl);
            _transform.SetParent(GameObject.Find("bullet").transform);
            _transform.rotation = Quaternion.FromToRotation(Vector3.right, _targetPos);
            _transform.position = _rolePos;
            specialEffectsSize(_transform);
            _bulletList.Add(_transform);
            if (_transform.GetComponent<Player1001BulletObj>()!=null)
            {
                _transform.GetComponent<Player1001BulletObj>().inif(BattleManagers.Instance.player,prop1001?bulletTime*2:bulletTime);
            }
            var bulletTrigger = _transform.GetComponent<BulletTriggerBase>();
            bulletTrigger.ControllerCollider = onControllerCollider;
            bulletTrigger.ControllerQuitCollider = onControllerQuitCollider;
        }


        //开局子弹特效
        if (_bulletCfg[_spellNum - 1]["bulletstarturl"] != null && ((JValue) _bulletCfg[_spellNum - 1]["bulletstarturl"]).ToString() != "")
        {
            // Muzzle effect at the caster, scaled like the bullet, handed to the caster's
            // SpecialEffects when the role still exists, and returned to the pool after 2 seconds.
            var bulletsturl = ((JValue) _bulletCfg[_spellNum - 1]["bulletstarturl"]).ToString();
            var bulletstartObj = PoolBeManager.Instance.spawnObj("Prefab/bullet", bulletsturl);
            bulletstartObj.SetParent(GameObject.Find("bullet").transform);
            bulletstartObj.position = _rolePos;
            if (bulletstartObj.GetComponent<Player1001BulletStartObj>()!=null)
            {
                bulletstartObj.GetComponent<Player1001BulletStartObj>().inif(BattleManagers.Instance.player);
            }
            specialEffectsSize(bulletstartObj);
            //补充改变动画特效
            if (BattleManagers.Instance.GetRole(_roleid)!=null)
            {
                BattleManagers.Instance.GetRole(_roleid).SpecialEffects(bulletstartObj);
            }
            GameManager.Instance.openTimeCoroutine(2, () =>
            {
                PoolBeManager.Instance.unSpawn(bulletstartObj);
            });
        }

        if (_bulletCfg[_spellNum-1]["music_url"]!=null)
        {
            var music = ((JValue) _bulletCfg[_spellNum - 1]["music_url"]).ToString();
        }


        // Player shots: any bullet whose straight line from the player crosses a Default-layer
        // collider ends at once with its end effect. The loop runs backwards because bulletEnd can
        // remove children from _bulletList.
        if (_roleSide==RoleSide.player)
        {
            var player = BattleManagers.Instance.player;
            Vector2 origin = player.position;
            LayerMask layerMask = 1 << LayerMask.NameToLayer("Default");

            for (int i = _bulletList.Count - 1; i >= 0; i--)
            {
                if (Physics2D.Raycast(origin, _bulletList[i].position - player.position,
                    Vector2.Distance(_bulletList[i].position, player.position), layerMask))
                {
                    bulletEndEffects(_bulletList[i].position);
                    bulletEnd(_bulletList[i]);

                }
            }
        }

        // The launch side follows the sign of _targetPos.x, and both branches rise; x of exactly 0
        // takes the left branch. Example with Power 8 and Angle -45: rightward MoveSpeed is about
        // (5.66, 5.66, 0), leftward about (-5.66, 5.66, 0).
        if (bulletType==3)
        {
            if (_targetPos.x > 0)
            {
                MoveSpeed = Quaternion.Euler(new Vector3(0, 0, -Angle)) * Vector3.right * Power;
            }
            else
            {
                MoveSpeed = Quaternion.Euler(new Vector3(0,0, Angle)) * Vector3.left * Power;
                
            }
            Debug.Log("MoveSpeed"+MoveSpeed);
            currentAngle = Vector3.zero;
        }

        //子弹运动类型
        basePos = _rolePos;
    }

    /// <summary>
    /// Per tick: count the bounce cooldown down, move, subtract dt from bulletTime, then run
    /// detectionBullet and wall. A bulletType change made by either one takes effect on the next
    /// tick's move.
    /// </summary>
    public override void Update(float dt)
    {
        if (_end)
        {
            return;
        }
        
        if (noCollision>0)
        {
            noCollision -= dt;
        }

        // bulletType values outside 0 to 3 leave the bullet unmoved while bulletTime still runs
        // out.
        switch (bulletType)
        {
            case 0:
                StraightLine(dt);
                break;
            case 1:
                BulletRotate(dt); break;
            case 2:
                zhuizong(dt);break;
            case 3:
                parabola(dt);
                break;
        }

        bulletTime -= dt;
        detectionBullet();
        wall();
    }

    /// <summary>
    /// _targetPos is used as a direction scaled by speed; with a unit _targetPos, speed 10 and dt
    /// 0.02 the bullet moves 0.2 units.
    /// </summary>
    public void StraightLine(float dt)
    {
        if (_transform == null)
        {
            return;
        }

        _transform.position += _targetPos * speed*dt;
    }
    //匀速圆周运动
    public void BulletRotate(float dt)
    {
        // basePos advances even when _transform is null. The bullet then takes the same step and
        // is swung 2 degrees about the z-axis around basePos, a fixed angle per call regardless of
        // dt.
        var step = _targetPos * speed*dt;
        basePos += step;
        if (_transform == null)
        {
            return;
        }
        _transform.position += step;
        _transform.RotateAround(basePos, new Vector3(0, 0, 1), 2);
    }

    //追踪
    public void zhuizong(float dt)
    {
        // When the target is gone from _roles, null, dead or without a transform, the shot falls
        // back to straight flight along _targetPos; resetting the id to 0 lets detectionBullet
        // pick a new target.
        if (!(BattleManagers.Instance._roles.ContainsKey(prop1006Roleid)))
        {
            prop1006Roleid = 0;
            bulletType = 0;
            return;
        }
        var role = BattleManagers.Instance._roles[(prop1006Roleid)];
        if (role==null||!(role._isAlive)||role._transform ==null)
        {
            prop1006Roleid = 0;
            bulletType = 0;
            return;
            
        }
        Vector3 dir = (role.position - _transform.position).normalized;

        // rotationTime is the seconds needed to close the angle at MaximumRotationSpeed * speed
        // degrees per second, and Slerp covers dt / rotationTime of the gap this tick. Example: 90
        // degrees off with speed 6 gives 1 s, so with dt 0.02 the heading turns about 2% of the
        // way.
        float deltaAngle = Vector3.Angle(_transform.right, dir);//目标方向和子弹方向夹角
        //转多少秒
        float rotationTime = deltaAngle / (this.MaximumRotationSpeed * speed);

        // Near-zero angles snap straight to dir instead of dividing dt by a tiny time.
        if (rotationTime < 0.001)
        {
            this._transform.right = dir;
        }
        else
        {
            this._transform.right = Vector3.Slerp(_transform.right, dir, dt / rotationTime).normalized;
        }
        // Homing moves along the bullet's own heading, so _targetPos keeps the launch direction
        // that the raycasts in wall still use.
        this._transform.position += this._transform.right * this.speed * dt;
    }

    //抛物线
    public void parabola(float dt)
    {
        // Steps by Time.fixedDeltaTime rather than the dt passed in, so each call adds one fixed
        // step of flight time whatever the frame length.
        if (_transform == null)
        {
            return;
        }
        GravitySpeed.y = Gravity * (flightTime += Time.fixedDeltaTime);
        _transform.position += (MoveSpeed + GravitySpeed) * Time.fixedDeltaTime;
        // Tilts the bullet to the slope of its current velocity, atan(vy / vx) in degrees;
        // velocity (5.66, 5.66) gives 45.
        currentAngle.z = Mathf.Atan((MoveSpeed.y + GravitySpeed.y) / MoveSpeed.x) * Mathf.Rad2Deg;
        _transform.eulerAngles = currentAngle;
    }

    /// <summary>
    /// 检测相关子弹类型
    /// </summary>
    public void detectionBullet()
    {
        //检测追踪子弹
        if (prop1006 && prop1006Roleid == 0 && !isprop1001)
        {
            // Every role is scanned without stopping at the first match, so when several targets
            // lie within 5 units the last one visited becomes the homing target.
            foreach (var role in BattleManagers.Instance._roles.Values)
            {
                RoleSide targetSide;
                // Player and pet shots hunt enemies, and enemy shots hunt players.
                if (_roleAttribute.roleSide!=RoleSide.enemy)
                {
                    targetSide = RoleSide.enemy;
                }
                else
                {
                    targetSide = RoleSide.player;
                }
                if (role._isAlive&& 5>Vector2.Distance(_transform.position,role.position)&&role._attribute.roleSide==targetSide)
                {
                    prop1006Roleid = role._idAgent.globalID;
                    bulletType = 2;
                }

            }
    
        }

        // prop1001 return leg: when bulletTime runs out, the shot turns toward its owner's current
        // position, clears rolelists and flies straight for a fresh range / speed seconds.
        // Example: range 6 and speed 12 give 0.5 s out and 0.5 s back.
        if (prop1001&& 0>=bulletTime&&!isprop1001)
        {
            Vector3 ownerPos = BattleManagers.Instance.GetRole(_roleid).position;
            _targetPos = (ownerPos - _transform.position).normalized;
            rolelists.Clear();
            bulletType = 0;
            isprop1001 = true;
            bulletTime = (range / speed);


        }

        // Without prop1001, or once the return leg is spent, running out of time ends the whole
        // shot through _transform.
        if (0>=bulletTime)
        {
            bulletEnd(_transform);
        }
        
    }

    /// <summary>
    /// 检测子弹是否碰壁
    /// </summary>
    public void wall()
    {
        //1 Traversable 2 Furniture

        LayerMask wallLayerMask =  1 << LayerMask.NameToLayer("Traversable")| 1 << LayerMask.NameToLayer("Furniture");

        // Three checks run in order: a 0.3 overlap against Traversable and Furniture, then 0.3
        // raycasts along _targetPos against Default/Interaction and then PlayerCollide. The first
        // that fires ends or bounces the shot, and end types other than stop and next skip all
        // three.
        if (bulletEndType==BulletEndEnum.stop||bulletEndType==BulletEndEnum.next)
        {
            // Radius 0.3 against Traversable and Furniture. The first overlapping collider casts a
            // new SkillSpell toward its closest point and ends the bullet.
            var hits = Physics2D.OverlapCircleAll(_transform.position, 0.3f, wallLayerMask);

            //检测是否碰壁
            if (hits.Length!=0)
            {
                // The return after the first collider means only hits[0] is ever handled.
                for (int i = 0; i < hits.Length; i++)
                {
                    //检测自毁盆栽
                    if (hits[i].GetComponent<VendingMachineMenuView>())
                    {
                        hits[i].GetComponent<VendingMachineMenuView>().atk();
                    }

                    // The new SkillSpell reuses this shot's config and spell level and is aimed at
                    // the collider's closest point.
                    var skillSpell = new SkillSpell(_roleid, _roleAttribute, _bulletCfg, _spell._InitspellCfg, _spellNum);
                    skillSpell.action(_transform.position, hits[i].ClosestPoint(_transform.position));
                    bulletEndEffects(_transform.position);
                    bulletEnd(_transform);
                    return;
                }
            }
            
        }
        
        if (bulletEndType==BulletEndEnum.stop||bulletEndType==BulletEndEnum.next)
        {
            LayerMask layerMask =  1 << LayerMask.NameToLayer("Default")| 1 << LayerMask.NameToLayer("Interaction");
            RaycastHit2D hit = Physics2D.Raycast(_transform.position, _targetPos, 0.3f, layerMask);
            if (hit)
            {

                // During the bounce cooldown the hit is ignored entirely, including the stone
                // obstacle attack.
                if (noCollision>0)
                {
                    return;
                }
                //障碍物攻击
                if (hit.collider.GetComponent<ObstacleMenuView>()!=null&&hit.collider.GetComponent<ObstacleMenuView>().obstacleEnum==ObstacleEnum.stone)
                {
                    hit.collider.GetComponent<ObstacleMenuView>().bulletAtk(_transform.position);
                }
                // prop1003 grants a single bounce. The flag is cleared, _targetPos is reflected
                // about the normal from the closest point toward the bullet, and flight becomes
                // straight, with a 0.03 s cooldown. Example: moving (1,0) into a surface with
                // normal (-1,0) reflects to (-1,0).
                if (prop1003)
                {
                    
                    noCollision = 0.03f;
                    prop1003 = false;
                    Vector3 closestPoint =  hit.collider.ClosestPoint(_transform.position);

                    Vector3 normal = (_transform.position - closestPoint).normalized;
                    
                    _targetPos = Vector2.Reflect(_targetPos,normal);
                    bulletType = 0;
                    return;
                }
                // Without a bounce, the hit casts a SkillSpell toward _targetPos, shows the end
                // effect and ends the shot.
                var skillSpell = new SkillSpell(_roleid, _roleAttribute,_bulletCfg,_spell._InitspellCfg,_spellNum);
                skillSpell.action(_transform.position, _targetPos);
                bulletEndEffects(_transform.position);
                bulletEnd(_transform);
                return;
            }
        }
        if (bulletEndType==BulletEndEnum.stop||bulletEndType==BulletEndEnum.next)
        {
            // Any PlayerCollide hit ends the bullet. PaoPao objects also receive bulletAtk.
            LayerMask layerMask =  1 << LayerMask.NameToLayer("PlayerCollide");
            RaycastHit2D hit = Physics2D.Raycast(_transform.position, _targetPos, 0.3f, layerMask);
            if (hit)
            {

                // The bounce cooldown suppresses this check too, so a freshly bounced shot can
                // pass a PlayerCollide object for that moment.
                if (noCollision>0)
                {
                    return;
                }

                if (hit.collider.GetComponent<PaoPaoMenuView>()!=null)
                {
                    hit.collider.GetComponent<PaoPaoMenuView>().bulletAtk();
                }
                var skillSpell = new SkillSpell(_roleid, _roleAttribute,_bulletCfg,_spell._InitspellCfg,_spellNum);
                skillSpell.action(_transform.position, _targetPos);
                bulletEndEffects(_transform.position);
                bulletEnd(_transform);
            }
        }

      
    }

    /// <summary>
    /// Assigned in inifBullet as ControllerCollider on each spawned bullet's BulletTriggerBase.
    /// </summary>
    public override void onControllerCollider(Collision2D col, Transform bulletObj)
    {
        // Player and pet shots hit Enemy-layer roles that carry an IDAgent. bulletObj is the
        // bullet that touched, a child in a group shot.
        if (_roleSide == RoleSide.player||_roleSide==RoleSide.pet)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Enemy")&&col.gameObject.GetComponent<IDAgent>() !=null)
            {
                var role = BattleManagers.Instance.GetRole(col.gameObject.GetComponent<IDAgent>().globalID);

                if (role!=null&&role._isAlive)
                {
                    // A fresh SkillSpell is built per contact with this role as its added target,
                    // aimed at the contact point closest to _transform, which is the emitter in a
                    // group shot.
                    var spell = new SkillSpell(_roleid, _roleAttribute,_bulletCfg,_spell._InitspellCfg,_spellNum);
                    spell.addTargerList(role);
                    spell.action(_transform.position,col.collider.ClosestPoint(_transform.position));
                }

                //子弹穿透类型
                if (bulletHitType == 0)
                {
                    // bulletHitType 0 ends only the bullet that touched. In a group shot the
                    // others keep flying until _bulletList empties, and any other value lets the
                    // bullet pass through.
                    bulletEndEffects(bulletObj.position);
                    bulletEnd(bulletObj);
                }

                // rolelists holds each touched role once until onControllerQuitCollider removes
                // it.
                if (!(rolelists.Contains(role)))
                {
                    rolelists.Add(role);
                }
            }
        }

        //子弹碰撞主角
        if (_roleSide == RoleSide.enemy)
        {
            // Enemy shots react only to the Player layer and always target
            // BattleManagers.Instance.player, not a role looked up from the touched object.
            if (col.gameObject.layer == LayerMask.NameToLayer("Player"))
            {
                Debug.Log(_spell._InitspellCfg.id + "检测" + LayerMask.LayerToName(col.gameObject.layer) + "--" + _roleSide+"--"+LayerMask.LayerToName(col.gameObject.layer));
                var spell = new SkillSpell(_roleid, _roleAttribute,_bulletCfg, _spell._InitspellCfg, _spellNum);
                spell.addTargerList(BattleManagers.Instance.player);
                spell.action(_transform.position,col.collider.ClosestPoint(_transform.position));
                //子弹穿透类型
                if (bulletHitType == 0)
                {
                    bulletEndEffects(bulletObj.position);
                    bulletEnd(bulletObj);
                }
            }
        }



    }
    
    /// <summary>
    /// Removes a role from rolelists when contact ends, but only when the role is found and still
    /// alive.
    /// </summary>
    public override void onControllerQuitCollider(Collision2D col,Transform bulletObj)
    {
        GameManager.Log("碰撞结束"+col.gameObject.layer);
        if (col.gameObject.GetComponent<IDAgent>() !=null)
        {
            var role = BattleManagers.Instance.GetRole(col.gameObject.GetComponent<IDAgent>().globalID);
            if (role!=null&&role._isAlive)
            {
                if (rolelists.Contains(role))
                {
                    rolelists.Remove(role);
                }
            }
        }
    }

    /// <summary>
    /// Ongoing contact has no effect for this bullet type.
    /// </summary>
    public override void onControllerStayCollider(Collision2D col,Transform bulletObj)
    {
    }
}
