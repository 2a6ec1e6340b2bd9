/*
 * Runs a skill described as an ordered list of JSON elements, sending each one by its elementtype
 * to a handler such as an area scan, a damage hit, a bullet, a spawned effect or a buff. All
 * elements of one instance share a single target list: scan elements fill it, and later damage or
 * buff elements act on whatever it holds. _spellNum is the index of the next element to run.
 * playskill advances it before each handler and stops early at bullet, emitter and fixture
 * elements, which receive this spell and that index. Follow-up spells started from emitter
 * animation callbacks resume at a saved index, each with its own empty target list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using Newtonsoft.Json.Linq;
using Spine.Unity;
using UnityEngine;

// 技能分解 SkillSpell


public class SkillSpell
{
    /// <summary>
    /// Appends a role to the shared target list without the Contains check that examineTag applies,
    /// so the same role can be added more than once this way.
    /// </summary>
    public void addTargerList(Role role)
    {
        roles.Add(role);
    }

    /// <summary>
    /// Ordered skill elements; each JObject carries an elementtype plus the fields its handler
    /// reads. The constructor fills this list from the caller's list, and the JObject references
    /// are shared between the two.
    /// </summary>
    List<JObject> _spellCfg = new List<JObject>(); // 技能本源

    /// <summary>
    /// Holds the Clone made in the constructor; every damage value and every bullet created by this
    /// spell reads from this object.
    /// </summary>
    RoleAttribute
        roleAttribute = new RoleAttribute(); // 角色属性字段 发射技能时的角色属性 如果在子弹运动过程发生应该取实时还是瞬间属性

    /// <summary>
    /// Targets gathered by examineTag and addTargerList, stored untyped and cast back to Role on
    /// each read. Damage and buff elements act on every entry. The list is emptied only after the
    /// loop in playskill has run all elements.
    /// </summary>
    private ArrayList roles = new ArrayList(); // 技能目标列表

    /// <summary>
    /// Global id of the caster, used to look the caster up in BattleManagers and to drop it from
    /// scan results.
    /// </summary>
    private int _roleid = 0;

    public SkillCfg _InitspellCfg;

    private Vector3 _targer;

    /// <summary>
    /// Index of the next element to run. A value above 0 lets a follow-up spell resume mid-chain:
    /// with 4 elements and spellNum 2, only elements 2 and 3 run.
    /// </summary>
    private int _spellNum = 0; // 技能递归层数
    /// <summary>
    /// Copied from the cloned attributes; decides which layers a scan hits and which side's bullets
    /// clearBullet ends.
    /// </summary>
    private RoleSide _roleSide;

    // 技能实现逻辑
    public SkillSpell(int roleid, RoleAttribute _roleAttribute, List<JObject> spellCfg, SkillCfg initspellCfg,
        int spellNum)
    {
        GameManager.Log(initspellCfg.id);
        _spellNum = spellNum;
        _InitspellCfg = initspellCfg;
        _roleid = roleid;
        roleAttribute = _roleAttribute.Clone();
        _roleSide = roleAttribute.roleSide;
        for (int i = 0; i < spellCfg.Count; i++)
            // 解析技能
        {
            _spellCfg.Add(spellCfg[i]);
        }
    }


    /// <summary>
    /// Entry point. It rejects an empty element list before any dispatch, then runs the chain from
    /// _spellNum. _pos is a world point for every handler. _TagPos is a world point for some
    /// handlers, but examineTag reads only its x sign, and CreateBullet uses it as an aim
    /// direction.
    /// </summary>
    public void action(Vector3 _pos, Vector3 _TagPos)
    {
        if (_InitspellCfg.id == 10023)
        {
            Debug.Log("---" + _InitspellCfg.id);
        }
        if (_spellCfg.Count <= 0)
        {
            Debug.LogError("不是正确的技能格式");
            return;
        }

        playskill(_pos, _TagPos);
    }

    /// <summary>
    /// Runs elements in order starting at _spellNum. Types 0, 2, 4, 5 and 7 to 12 let the loop
    /// continue. Types 1, 3 and 6 return, which leaves the later elements to the bullet, emitter or
    /// fixture they create. An unknown elementtype still advances the index but does nothing.
    /// </summary>
    public void playskill(Vector3 _pos, Vector3 _TagPos)
    {
        for (int i = 0; i < _spellCfg.Count; i++)
        {
            // Skips elements that an earlier run already consumed; with _spellNum 2, indexes 0 and
            // 1 pass untouched.
            if (i >= _spellNum)
            {
                GameManager.Log("技能元素" + _spellCfg[i]["elementtype"].Value<int>());
                // Advanced before dispatch, so the handler and any bullet it creates see the index
                // of the element after this one.
                _spellNum++;
                switch (_spellCfg[i]["elementtype"].Value<int>())
                {
                    case 0:
                        HitTarget(_spellCfg[i], _pos);
                        break;
                    case 1:
                        CreateBullet(_spellCfg[i], _pos, _TagPos);
                        return;
                    case 2:
                        examineTag(_spellCfg[i], _pos, _TagPos);
                        break;
                    case 3:
                        skill_emitter(_spellCfg[i], _pos, _TagPos);
                        return;
                    case 4:
                        burn(_spellCfg[i]);
                        break;
                    case 5:
                        venenation(_spellCfg[i]);
                        break;
                    case 6:
                        fixture(_spellCfg[i], _pos, _TagPos);
                        return;
                    case 7:
                        trapBuff(_spellCfg[i]);
                        break;
                    case 8:
                        suicide();
                        break;
                    case 9:
                        SlowBuff();
                        break;
                    case 10:
                        clearBullet(_spellCfg[i], _pos);
                        break;
                    case 11:
                        speedUP(_spellCfg[i]);
                        break;
                    case 12:
                        summon(_spellCfg[i], _TagPos);
                        break;
                }
            }
        }

        // Reached only when the loop ran to its end. If the last element is a bullet, emitter or
        // fixture, the return skips this step and the target list is kept.
        if (_spellNum >= _spellCfg.Count)
        {
            roles.Clear();
        }
    }

    // 检测范围Tag 检测目标
    public void examineTag(JObject jObject, Vector3 _pos, Vector3 _TagPos)
    {
        // Adds roles found in an area to the target list without clearing it first, so several
        // scans in one chain accumulate and Contains keeps each role once. bullet_tag picks the
        // shape: 0 is a circle of radius range around _pos, 1 a one-unit-high strip of length
        // range on the facing side, and 2 a one-unit-high strip reaching range on both sides.
        float range = jObject["range"].Value<float>();
        int isActivate = jObject["skill_t"].Value<int>();
        int bullet_tag = jObject["bullet_tag"].Value<int>();
        int affectSide = jObject["affect_side"].Value<int>();
        bool isboom = false;
        if (jObject["isboom"] != null && jObject["isboom"].Value<bool>())
        {
            isboom = true;
        }

        // skill_t 0 turns the element off before any query, which leaves the target list as it
        // was.
        if (isActivate == 0) // 关闭此功能
        {
            return;
        }


        // 判断是否到达目的地
        bool iswall = jObject["iswall"].Value<bool>();


        GameManager.Log("当前位置" + _pos + "目标位置" + _TagPos);
        // The default mask is Enemy. affect_side 0 switches it to Player when the caster is on the
        // enemy side, and 3 hits both layers. Any other value keeps Enemy whatever the caster's
        // side.
        LayerMask layer = 1 << LayerMask.NameToLayer("Enemy");

        if (affectSide == 0)
        {
            if (_roleSide == RoleSide.enemy)
            {
                layer = 1 << LayerMask.NameToLayer("Player");
            }
        }
        else if (affectSide == 3)
        {
            layer = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Enemy");
        }

        if (bullet_tag == 0) // 以技能发射器为中心进行搜寻
        {
            Collider2D[] hitObj = Physics2D.OverlapCircleAll(_pos, range, layer);
            if (hitObj.Length != 0)
            {
                for (int i = 0; i < hitObj.Length; i++)
                {
                    // Colliders without an IDAgent are ignored. A role with several colliders is
                    // added once, because each add is checked against the list first.
                    if (hitObj[i].gameObject.GetComponent<IDAgent>() && !roles.Contains(BattleManagers.Instance.GetRole(hitObj[i].gameObject.GetComponent<IDAgent>().globalID)))
                    {
                        roles.Add(BattleManagers.Instance.GetRole(hitObj[i].gameObject.GetComponent<IDAgent>()
                            .globalID));
                    }
                }
            }

            // With isboom, scene objects inside the same circle are also triggered: boom-type
            // goods, doors of hidden rooms, objects tagged machine, obstacles (which add an
            // explosion force at _pos) and PaoPao objects. This happens only for bullet_tag 0.
            if (isboom)
            {
                
                LayerMask goods_layer = 1 << LayerMask.NameToLayer("Interaction") | 1 << LayerMask.NameToLayer("Traversable") | 1 << LayerMask.NameToLayer("PlayerNOCollide") | 1 << LayerMask.NameToLayer("PlayerCollide");

                Collider2D[] hitGoods = Physics2D.OverlapCircleAll(_pos, range, goods_layer);
                if (hitGoods.Length != 0)
                {
                    for (int i = 0; i < hitGoods.Length; i++)
                    {
                        if (hitGoods[i].gameObject.GetComponent<GoodsMenuView>()&&hitGoods[i].gameObject.GetComponent<GoodsMenuView>()._goodBoxEnem == GoodBoxEnem.boom)
                        {
                            hitGoods[i].gameObject.GetComponent<GoodsMenuView>().updateBoom();
                        }
                        if (hitGoods[i].gameObject.GetComponent<DoorMenuView>()&&hitGoods[i].gameObject.GetComponent<DoorMenuView>().Room.roomType==RoomEnum.hide)
                        {
                            hitGoods[i].gameObject.GetComponent<DoorMenuView>().openDoor();
                        }
                        if (hitGoods[i].gameObject.tag=="machine")
                        {
                            hitGoods[i].gameObject.GetComponent<MachineMenuView>().boomMachine();
                        }

                        if (hitGoods[i].gameObject.GetComponent<ObstacleMenuView>())
                        {
                            hitGoods[i].gameObject.GetComponent<ObstacleMenuView>().broken(_pos);
                            GameObject.FindObjectOfType<ExplosionForce>().doExplosion(_pos);
                        }

                        if (hitGoods[i].gameObject.GetComponent<PaoPaoMenuView>())
                        {
                            hitGoods[i].gameObject.GetComponent<PaoPaoMenuView>().boom();
                        }
                    }
                }
            }
        }
        else if (bullet_tag == 1) // 以目标方向为长方形 横向技能位移
        {
            // Only the sign of _TagPos.x matters here: a positive x faces right, and zero or a
            // negative x faces left.
            int dir = _TagPos.x > 0 ? 1 : -1;

            // Example: _pos (2,3), range 4, facing left gives the corners (2,3) and (-2,4).
            Collider2D[] hitObj = Physics2D.OverlapAreaAll(_pos, new Vector2(_pos.x + dir * range, _pos.y + 1f), layer); // 上下宽一格的长方形判定
            // These lines stay in the Scene view for 5 s and trace the bottom and top edges of the
            // scanned strip.
            Debug.DrawLine(_pos, new Vector3(_pos.x + dir * range, _pos.y), Color.blue, 5f);
            Debug.DrawLine(_pos + new Vector3(0, 1f), new Vector3(_pos.x + dir * range, _pos.y + 1f), Color.blue, 5f);
            if (hitObj.Length != 0)
            {
                for (int i = 0; i < hitObj.Length; i++)
                {
                    if (hitObj[i].gameObject.GetComponent<IDAgent>() && !roles.Contains(BattleManagers.Instance.GetRole(hitObj[i].gameObject.GetComponent<IDAgent>().globalID)))
                    {
                        Debug.Log("globalID" + hitObj[i].gameObject.GetComponent<IDAgent>().globalID);
                        roles.Add(BattleManagers.Instance.GetRole(hitObj[i].gameObject.GetComponent<IDAgent>()
                            .globalID));
                    }
                }
            }
        }
        else if (bullet_tag == 2) // 圆扇形判定范围技能攻击范围
        {
            // The strip spans range on both sides whatever the facing; for example _pos (0,0) with
            // range 3 gives (-3,0) to (3,1).
            Vector2 minpos = new Vector2(_pos.x + -1f * range, _pos.y);
            Vector2 maxpos = new Vector2(_pos.x + 1f * range, _pos.y + 1f);
            Collider2D[] hitObj = Physics2D.OverlapAreaAll(minpos, maxpos, layer);
            Debug.DrawLine(minpos, new Vector2(_pos.x + range, _pos.y), Color.blue, 5f);
            Debug.DrawLine(minpos + new Vector2(0, 1f), maxpos, Color.blue, 5f);
            if (hitObj.Length != 0)
            {
                for (int i = 0; i < hitObj.Length; i++)
                {
                    if (hitObj[i].gameObject.GetComponent<IDAgent>() && !roles.Contains(BattleManagers.Instance.GetRole(hitObj[i].gameObject.GetComponent<IDAgent>().globalID)))
                    {
                        roles.Add(BattleManagers.Instance.GetRole(hitObj[i].gameObject.GetComponent<IDAgent>()
                            .globalID));
                    }
                }
            }
        }

        // isshake adds a camera impulse whatever bullet_tag was used.
        if (jObject["isshake"] != null && jObject["isshake"].Value<bool>())
        {
            Camera.main.GetComponent<CinemachineImpulseSource>().GenerateImpulse();
        }

     

        // Sprinting roles that have prop1034 are dropped. The i-- after Remove revisits the index
        // that the next entry shifted into.
        for (int i = 0; i < roles.Count; i++)
        {
            Role role = (Role)roles[i];
            if (role.prop1034&&role.PlayerState==PlayerState.sprint)
            {
                roles.Remove(roles[i]);
                i--;
                
            }
            
        }

        // 将技能发射源移除搜索组 防止自伤
        if (affectSide != 3)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                // Matched by global id. With affect_side 3 this pass is skipped, so the caster
                // stays in the list if the scan found it.
                if (((Role)roles[i])._idAgent.globalID == _roleid)
                {
                    roles.Remove(roles[i]);
                    i--;
                }
            }
        }
    }

    //-------------------------主要技能------------------

    // 能对目标造成伤害
    // 生成子弹
    public void HitTarget(JObject jObject, Vector3 pos)
    {
        // An empty att_url skips the effect. Otherwise the effect is spawned under the scene
        // object named bullet and returned to the pool after 2 s.
        if (jObject["att_url"].ToString() != "") // 播放攻击 元素
        {
            Transform attackEffect = PoolBeManager.Instance.spawnObj("Prefab/bullet", jObject["att_url"].ToString(),
                GameObject.Find("bullet").transform, Vector3.one, pos);
            GameManager.Instance.openTimeCoroutine(2f, () =>
            {
                PoolBeManager.Instance.unSpawn(attackEffect);
            });
        }

        // With no collected targets nothing is damaged, so a hit element works only after a scan
        // or addTargerList has filled the list.
        if (roles.Count > 0)
        {
            int att_num = jObject["att_num"].Value<int>();

            int real_att_num = 0;

            if (jObject["real_att_num"] != null)
            {
                real_att_num = jObject["real_att_num"].Value<int>();
            }

            // att_num is a percentage of atk, and real_att_num is a flat add that is 0 when
            // absent. Multiplying before the integer division keeps precision: atk 35 and att_num
            // 150 give 5250/100 = 52, and a real_att_num of 10 makes 62. Every target takes the
            // same amount.
            int realDam = roleAttribute.Config.atk * att_num / 100 + real_att_num;
            for (int i = 0; i < roles.Count; i++)
            {
                ((Role)roles[i]).Wound(realDam, 1, pos);
            }

            // Role id 1 is the player. The knockback roll succeeds when
            // Range(0,100) is at or below luck, so luck 0 still hits about 1 in 100 and luck 99 or
            // more always hits.
            if (_roleid == 1&&BattleManagers.Instance.player.prop1016) //运气道具
            {
                for (int i = 0; i < roles.Count; i++)
                {
                    if (UnityEngine.Random.Range(0, 100) <=BattleManagers.Instance.player._attribute.Config.luck)
                    {
                        ((Role)roles[i])._Controller.jitui2(pos, 0.1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the bullets for a bullet element, after which playskill returns; each bullet gets
    /// the whole element list, this spell and the current _spellNum. The spawn point starts at _pos
    /// and may move to the caster's muzzle bone. Then a configured emitter, the prop1004 pattern
    /// and the prop1032 pattern are tried in that order. The single default bullet fires only if
    /// none of these applied.
    /// </summary>
    private void CreateBullet(JObject _bulletCfg, Vector2 _pos, Vector2 _tagPos)
    {
        // Sound plays only when music_url is non-empty, and the small camera impulse is added only
        // for player-side casters.
        if (_bulletCfg["music_url"] != null && _bulletCfg["music_url"].ToString() != "") // 播放声音
        {
            if (_roleSide==RoleSide.player)
            {
                Camera.main.GetComponent<CinemachineImpulseSource>()
                    .GenerateImpulse(new Vector3(1, 1, 1) * 0.3f);
            }
            
            MusicManager.Instance.playAudio(_bulletCfg["music_url"].ToString());
        }

        int area_type = _bulletCfg["area_type"].Value<int>();

        Vector3 _position = _pos; // 创建子弹的出生点
        // If this lookup gives null, or the caster is not alive, area_type 0 keeps _position at
        // _pos.
        Role skillsRole = BattleManagers.Instance.GetRole(_roleid);
        switch (area_type)
        {
            case 0: // 以技能发射者为出生点 子弹可无限飞行
                if (skillsRole != null) //子弹出生点依照枪口
                {
                    if (skillsRole._isAlive)
                    {
                        // The atk bone's WorldX and WorldY are in skeleton space, so
                        // TransformPoint through the role's transform turns them into a world
                        // muzzle point.
                        var targetBone = skillsRole._transform.gameObject
                            .GetComponent<SkeletonAnimation>().Skeleton.FindBone("atk");
                        _position =
                            skillsRole._transform.TransformPoint(new Vector3(targetBone.WorldX, targetBone.WorldY, 0));
                    }
                }

                break;
            // area_type 1, 2 and 3 all leave the spawn point at _pos.
            case 1:
                break;
            case 2: // 出生点依照主角手持枪口
                break;
            case 3: // 出生点依照目标点 区域范围攻击
                _position = _pos;
                break;
        }
        
          //发射子弹的角色掉装备判定
            bool fireDefaultBullet = true;
            if (_bulletCfg["bullet_emitter_url"] != null && _bulletCfg["bullet_emitter_url"].ToString() != "")
            {

                // For skill 10003 the emitter stays attached to the caster and fires later through
                // skillAct callbacks instead of at once. The return skips the prop patterns and
                // the default bullet.
                if (_InitspellCfg.id==10003)
                {
                    GameObject bullet_emitter = PoolBeManager.Instance
                        .spawnObj(GameManager.Instance.BulletEmitterURL, _bulletCfg["bullet_emitter_url"].ToString())
                        .gameObject;
                    bullet_emitter.transform.localRotation = skillsRole._transform.localRotation;
                    bullet_emitter.transform.position = skillsRole.position;
                    bullet_emitter.transform.SetParent(BattleManagers.Instance.GetRole(_roleid)._transform);  
                    Vector3 tag =_tagPos;
                    bool isReverse=false;
                     // A leftward target has its x flipped, so FromToRotation gives an angle in
                     // the right half, and a 180° yaw then mirrors it. For example, target (-1,1)
                     // becomes (1,1), which is 45° up, and after the yaw it points up and to the
                     // left.
                     if (tag.x<0)
                     {
                         isReverse = true;
                         tag.x *= -1;
                     }
                     bullet_emitter.transform.rotation = Quaternion.FromToRotation(Vector3.right, tag);
                     if (isReverse)
                     {
                         bullet_emitter.transform.eulerAngles+=new Vector3(0,180,0);
                     }

                    // Runs when the emitter reports muzzle x: a bullet starts at that child's
                    // position and is aimed with _tagPos. It reads _spellNum at the moment the
                    // callback runs, not when the callback is set.
                    bullet_emitter.GetComponent<BulletMenuView>().skillAct = (x) =>
                    {
                        Vector3 _pos1 = bullet_emitter.GetComponent<BulletMenuView>().bulletObj[x].transform.position;
                        SkillBullet bullet = new NormalBullet();
                        bullet.inifSkillBullet(_roleid, _tagPos, _pos1, roleAttribute, _spellCfg,this,_spellNum); // NormalBullet 模块将发射器跟 子弹发射点合并
                        BattleManagers.Instance.AddBullet(bullet);
                    };
                    
                    return;
                }
                
                // Other emitters fire at once from every child in bulletObj. Each child gives a
                // start position and, through its transform.right, a direction. The emitter goes
                // back to the pool in this same call, after all its bullets exist.
                GameObject emitter = PoolBeManager.Instance
                    .spawnObj(GameManager.Instance.BulletEmitterURL, _bulletCfg["bullet_emitter_url"].ToString())
                    .gameObject; //创建多重子弹
                emitter.transform.position = _position;
                // 将子弹的提供给枪口 使prefab枪口依照子弹长度不同而改变
                emitter.transform.rotation = Quaternion.FromToRotation(Vector3.right, _tagPos);
                for (int i = 0; i < emitter.GetComponent<BulletMenuView>().bulletObj.Count; i++)
                {
                    Vector3 _pos1 = emitter.GetComponent<BulletMenuView>().bulletObj[i].transform.position;
                    Vector3 _dir = emitter.GetComponent<BulletMenuView>().bulletObj[i].transform.right;
                    SkillBullet bullet = new NormalBullet();
                    bullet.inifSkillBullet(_roleid, _dir, _pos1, roleAttribute, _spellCfg,this,_spellNum); // NormalBullet 模块将发射器跟 子弹发射点合并
                    BattleManagers.Instance.AddBullet(bullet);
                }

                PoolBeManager.Instance.unSpawn(emitter);
                fireDefaultBullet = false;
            }

            //发射子弹的角色掉装备判定
            if (_spellCfg[0]["prop1004"]!=null&&_spellCfg[0]["prop1004"].Value<bool>())
            {
                // prop1004 and prop1032 are read from the first element of the chain, not from the
                // current one. Both can fire in addition to a configured non-10003 emitter.
                GameObject bullet_emitter = PoolBeManager.Instance.spawnObj(GameManager.Instance.BulletEmitterURL,"bullet_prop_1004").gameObject; //创建多重子弹
                bullet_emitter.transform.position = _position;
                bullet_emitter.transform.rotation = Quaternion.FromToRotation(Vector3.right,_tagPos); // 三线子弹的初始方向
                for (int i = 0; i < bullet_emitter.GetComponent<BulletMenuView>().bulletObj.Count; i++)
                {
                    Vector3 _pos1 = bullet_emitter.GetComponent<BulletMenuView>().bulletObj[i].transform.position;
                    Vector3 _dir = bullet_emitter.GetComponent<BulletMenuView>().bulletObj[i].transform.right;
                    SkillBullet bullet = new NormalBullet();
                    bullet.inifSkillBullet(_roleid,_dir, _pos1, roleAttribute, _spellCfg,this,_spellNum); // NormalBullet 模块将发射器跟 子弹发射点合并
                    BattleManagers.Instance.AddBullet(bullet);
                }

                PoolBeManager.Instance.unSpawn(bullet_emitter);
                fireDefaultBullet = false;
            }
            
            if (_spellCfg[0]["prop1032"]!=null&&_spellCfg[0]["prop1032"].Value<bool>())
            {
                
                // This pattern fires only when the caster was found, but it still suppresses the
                // default bullet when the caster is missing.
                if (skillsRole!=null)
                {
                    GameObject bullet_emitter = PoolBeManager.Instance.spawnObj(GameManager.Instance.BulletEmitterURL,"bullet_prop_1032").gameObject; //创建多重子弹

                    bullet_emitter.transform.position = _position;

                    bullet_emitter.transform.rotation = Quaternion.FromToRotation(Vector3.right,_tagPos);

                    for (int i = 0; i < bullet_emitter.GetComponent<BulletMenuView>().bulletObj.Count; i++)
                    {
                        Vector3 _pos1 = bullet_emitter.GetComponent<BulletMenuView>().bulletObj[i].transform.position;
                        Vector3 _dir = bullet_emitter.GetComponent<BulletMenuView>().bulletObj[i].transform.right;
                        SkillBullet bullet = new NormalBullet();
                        bullet.inifSkillBullet(_roleid,_dir, _pos1, roleAttribute, _spellCfg,this,_spellNum); // NormalBullet 模块将发射器跟 子弹发射点合并
                        BattleManagers.Instance.AddBullet(bullet);
                    }

                    PoolBeManager.Instance.unSpawn(bullet_emitter);
                }
               
                fireDefaultBullet=false;
            }
            
            
            // The default single bullet starts at _position and is aimed with _tagPos.
            if (fireDefaultBullet)
            {
                SkillBullet bullet = new NormalBullet();
                bullet.inifSkillBullet(_roleid,_tagPos, _position, roleAttribute, _spellCfg,this,_spellNum); // NormalBullet 模块将发射器跟 子弹发射点合并
                BattleManagers.Instance.AddBullet(bullet);
            }
    }

    //召唤/陷阱 位置
    private void skill_emitter(JObject _bulletCfg, Vector3 _rolePos, Vector3 _tagPos)
    {
        // Spawns the skill_url prefab at a point chosen by skill_create_pos_type. For skills
        // 10007, 10004, 10017 and 10026 it then wires animation callbacks that start follow-up
        // spells. playskill returns after this, so the remaining elements run only through those
        // follow-ups, and other skill ids just get the object.
        string resName = _bulletCfg["skill_url"].ToString();
        SkillCreateposTypeEnum
            skillCreatePosType = (SkillCreateposTypeEnum)_bulletCfg["skill_create_pos_type"].Value<int>();
        // A type outside the listed cases leaves the spawn point at the origin.
        Vector2 _pos = new Vector2(0, 0);
        switch (skillCreatePosType)
        {
            case SkillCreateposTypeEnum.enemy1:
                _pos = BattleManagers.Instance.GetRole(_roleid).position;
                break;
            case SkillCreateposTypeEnum.player1:
                _pos = BattleManagers.Instance.player.position;
                break;
            case SkillCreateposTypeEnum.enemy2:
                _pos = BattleManagers.Instance.GetRole(_roleid)._transform.position;
                break;
            case SkillCreateposTypeEnum.player2:
                _pos = BattleManagers.Instance.player._transform.position;
                break;
            case SkillCreateposTypeEnum.all:
                _pos = Camera.main.ScreenToWorldPoint(new Vector3(1920, 1080));
                break;
            case SkillCreateposTypeEnum.fixedpos:
                _pos = _rolePos;
                break;
        }

        Transform parent = GameObject.Find("bullet").transform;

        GameObject skillObj =
            PoolBeManager.Instance.spawnObj("Prefab/Skill", resName, parent, Vector3.one, _pos).gameObject;

        skillObj.transform.position = _pos;

        // Copy of the index taken at setup time. Callbacks that use skillnum resume from here even
        // if _spellNum changes later, while callbacks that read _spellNum get its value when they
        // run.
        int skillnum = _spellNum;

        // For skill 10007 the object is lifted 1.5 units. When its animation ends, a new spell
        // runs the rest of the chain at the object's current position, and the object returns to
        // the pool 1 s later.
        if (_InitspellCfg.id == 10007)
        {
            skillObj.transform.position += new Vector3(0, 1.5f, 0);
            skillObj.GetComponent<BoomMenuView>().inif(BattleManagers.Instance.player);

            skillObj.GetComponent<AnimatorEnd>().endAction = () =>
            {
                // A new SkillSpell starts with its own empty target list, so its scans do not see
                // targets this instance collected.
                SkillSpell spell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, _spellNum);
                Vector3 tag = skillObj.transform.position;
                spell.action(tag, tag);

                GameManager.Instance.openTimeCoroutine(1f, () =>
                {
                    PoolBeManager.Instance.unSpawn(skillObj); // 防止创建空的对象池
                });
            };
        }

        if (_InitspellCfg.id == 10004)
        {
            // Stage 0 fires at _pos, stage 1 at ±1 in x, and stage 2 at ±2 in x, after which the
            // object is scheduled back to the pool. For example, _pos (5,0) gives spells at x 5,
            // then at 4 and 6, then at 3 and 7.
            skillObj.GetComponent<AnimatorEnd>().aniAction2 = (x) =>
            {
                if (x == 0)
                {
                    SkillSpell spell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, skillnum);
                    Vector3 tag = _pos;
                    spell.action(tag, tag);
                }

                if (x == 1)
                {
                    SkillSpell rightSpell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, skillnum);
                    rightSpell.action(_pos + new Vector2(1, 0), _pos + new Vector2(1, 0));
                    SkillSpell leftSpell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, skillnum);
                    leftSpell.action(_pos + new Vector2(-1, 0), _pos + new Vector2(-1, 0));
                }

                if (x == 2)
                {
                    SkillSpell rightSpell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, skillnum);
                    rightSpell.action(_pos + new Vector2(2, 0), _pos + new Vector2(2, 0));
                    SkillSpell leftSpell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, skillnum);
                    leftSpell.action(_pos + new Vector2(-2, 0), _pos + new Vector2(-2, 0));
                    GameManager.Instance.openTimeCoroutine(1f, () =>
                    {
                        PoolBeManager.Instance.unSpawn(skillObj); // 防止创建空的对象池
                    });
                }
            };
        }


        if (_InitspellCfg.id == 10017) // 弹刀主动技能
        {
            // For skill 10017 the object is parented to the player, so it follows the player. Each
            // Act call starts a spell at the object's current position, and nothing here returns
            // the object to the pool.
            skillObj.transform.SetParent(BattleManagers.Instance.player._transform);
            skillObj.GetComponent<AnimatorEnd>().Act = () =>
            {
                SkillSpell spell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, skillnum);
                Vector3 tag = skillObj.transform.position;
                spell.action(tag, tag);
            };
            
        }

        if (_InitspellCfg.id == 10026)
        {
            // For skill 10026 a line is drawn from the caster point to the target. The follow-up
            // spell uses those two original positions, not the object's position.
            skillObj.GetComponent<LineColor>().setline(_rolePos, _tagPos);
            skillObj.GetComponent<AnimatorEnd>().aniAction = () =>
            {
                SkillSpell spell = new SkillSpell(_roleid, roleAttribute, _spellCfg, _InitspellCfg, _spellNum);
                spell.action(_rolePos, _tagPos);
                GameManager.Instance.openTimeCoroutine(1f, () =>
                {
                    PoolBeManager.Instance.unSpawn(skillObj); // 防止创建空的对象池
                });
            };
        }
    }

    // 以buff方式 给予目标持续性伤害
    public void burn(JObject _bulletCfg)
    {
        // Applies the burn to every collected target, passing time, cd and hp as read; with an
        // empty list nothing happens.
        float durationTime = _bulletCfg["time"].Value<float>();
        float burnCd = _bulletCfg["cd"].Value<float>();
        float burnHp = _bulletCfg["hp"].Value<float>();
        for (int i = 0; i < roles.Count; i++)
        {
            ((Role)roles[i]).burn(durationTime, burnCd, burnHp);
        }
    }

    public void venenation(JObject _bulletCfg)
    {
        // Same pattern as burn, but applies poison to every collected target.
        float durationTime = _bulletCfg["time"].Value<float>();
        float poisonCd = _bulletCfg["cd"].Value<float>();
        float poisonHp = _bulletCfg["hp"].Value<float>();
        for (int i = 0; i < roles.Count; i++)
        {
            ((Role)roles[i]).venenation(durationTime, poisonCd, poisonHp);
        }
    }


    /// <summary>
    /// 浇筑技能 不受自身位置变化的影响(zero系列)
    /// </summary>
    /// <param name="_bulletCfg"></param>
    /// <param name="_rolePos"></param>
    /// <param name="_tagPos"></param>
    public void fixture(JObject _bulletCfg, Vector3 _rolePos, Vector3 _tagPos)
    {
        // Creates a Fixture bullet from _rolePos, aimed with _tagPos. It receives this spell and
        // the next index, and playskill returns after it.
        SkillBullet bullet = new Fixture();
        bullet.inifSkillBullet(_roleid, _tagPos, _rolePos, roleAttribute, _spellCfg, this, _spellNum);
        BattleManagers.Instance.AddBullet(bullet);
    }

    public void trapBuff(JObject _bulletCfg)
    {
        // Applies a trap buff with only time and hp to every collected target; no cd is read.
        float durationTime = _bulletCfg["time"].Value<float>();
        float trapHp = _bulletCfg["hp"].Value<float>();
        for (int i = 0; i < roles.Count; i++)
        {
            ((Role)roles[i]).trapBuff(durationTime, trapHp);
        }
    }

    public void suicide()
    {
        // Acts on the caster only, ignoring the target list: the caster is wounded by its
        // configured hp value, from Vector2.zero.
        Role user = BattleManagers.Instance.GetRole(_roleid);
        user.Wound(user._attribute.Config.hp, 1, Vector2.zero);
    }

    public void SlowBuff()
    {
        for (int i = 0; i < roles.Count; i++)
        {
            ((Role)roles[i]).SlowBuff();
        }
    }

    public void clearBullet(JObject _bulletCfg, Vector3 _pos)
    {
        // NameToLayer yields a layer index, not a bit mask, which is what gameObject.layer is
        // compared against below.
        float range = _bulletCfg["range"].Value<float>();
        // Only the other side's bullets (by layer) that have not ended and lie within range are ended.
        LayerMask layer = LayerMask.NameToLayer("EnemyBullet");
        if (_roleSide == RoleSide.enemy)
        {
            layer = LayerMask.NameToLayer("PlayerBullet");
        }

        List<SkillBullet> bulletList = new List<SkillBullet>();
        // Matches are collected here and ended in a second loop, after the enumeration of
        // _Bullet.Values has finished. The test is strict, so a bullet exactly at range distance
        // is kept.
        foreach (SkillBullet item in BattleManagers.Instance._Bullet.Values)
        {
            if (!item._end && item._transform != null && item._transform.gameObject.layer == layer && Vector2.Distance(item._transform.position, _pos) < range)
            {
                bulletList.Add(item);
            }
        }

        for (int i = 0; i < bulletList.Count; i++)
        {
            bulletList[i].bulletEnd(bulletList[i]._transform);
        }
    }

    public void FearBuff()
    {
        for (int i = 0; i < roles.Count; i++)
        {
            ((Role)roles[i]).CharmBuff();
        }
    }

    public void speedUP(JObject _bulletCfg)
    {
        // Acts on the caster only, not on the target list.
        float speed = _bulletCfg["speed"].Value<float>();
        Role user = BattleManagers.Instance.GetRole(_roleid);
        user.speedUP2(speed);
    }

    public void summon(JObject _bulletCfg, Vector2 pos)
    {
        // Adds a role of the configured roleid at pos, which is the target position that playskill
        // passes in, whatever the target list holds.
        int id = _bulletCfg["roleid"].Value<int>();
        BattleManagers.Instance.addRole(pos, id, null);
    }
}
