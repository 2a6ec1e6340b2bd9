/*
 * Runs the player character: on-screen buttons and two virtual sticks set input flags, Update
 * reads the sticks each frame, and FixedUpdate turns those flags into controller movement, jumps,
 * hovering and Spine animation. PlayerState is the shared gate. End, die, sprint and nextRoom each
 * cut input, movement or animation short, and a held attack keeps the atk state until isatk is
 * cleared. Skills go through playSkill and PlayerPlaySkill, which check cooldown, bombs and mp and
 * steer the Spine "tag" aim bone and the aim line. Controller callbacks handle pickups, doors,
 * traps, enemy contact and the knockback window in Wound. Initialize must run first because it
 * subscribes every event, finds the bones and child objects, and registers the base skills.
 */
using Newtonsoft.Json.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
public class PlayerManager : Role
{
    [Header("跳跃计时")]
    public float jumpTimeCounter;

    /// <summary>
    /// True while the short boost window after a take-off is open; set by a ground jump, an air
    /// jump or a jump pad, and cleared when jumpTimeCounter exceeds jumpTimeCounterNum.
    /// </summary>
    public bool isJump;

    [Header("跳跃加时时长")]
    public float jumpTimeCounterNum = 0.1f;

    [Header("跳跃次数")]
    public int initJumpnum = 0;

    /// <summary>
    /// Air jumps left before landing; reset to initJumpnum on every grounded physics step and
    /// decremented by each air jump.
    /// </summary>
    private int Jumpnum;

    [Header("跳跃增量")]
    public float jumpCounterNum = 1.5f;

    /// <summary>
    /// Time since the last bob reversal while hovering with no vertical input; wraps to 0 after 0.5
    /// s.
    /// </summary>
    private float hoverTime;

    /// <summary>
    /// Bob direction and size while hovering; its sign flips every 0.5 s, so idle hover moves up
    /// and down by 0.4 × 0.2 × speed.
    /// </summary>
    private float hoverBob = 0.2f;

    private float Horizontal;

    private float Vertical;

    /// <summary>
    /// One-shot jump press set by the jump button listener and cleared at the end of each
    /// FixedUpdate that gets past the early returns, so a press is used on the next physics step or
    /// lost.
    /// </summary>
    private bool isJumpDown;

    /// <summary>
    /// True while the jump button is held; drives the boost window and the three-second hold that
    /// toggles hover with prop1011.
    /// </summary>
    private bool isJumpKey;

    bool isGrounded;

    /// <summary>
    /// True while an attack input is held. While it is set, Update stops forcing PlayerState back
    /// to normal and FixedUpdate stops flipping the sprite to the move direction.
    /// </summary>
    private bool isatk;

    /// <summary>
    /// Seconds until another sprint is allowed; set to 0.5 by playSprint and counted down only in
    /// FixedUpdate steps that are not sprinting.
    /// </summary>
    private float sprintCD = 0;

    Vector2 tagpos = new Vector2(0, 0);
    /// <summary>
    /// Aim vector from the attack stick; Update overwrites it every frame, and skill 10001
    /// normalises it and falls back to the facing direction when it is zero.
    /// </summary>
    public Vector3 mousePos = Vector2.zero;

    private GameObject _Interaction;

    GameObject sprintObj;

    /// <summary>
    /// Horizontal direction of the current sprint, chosen when the sprint starts and used by
    /// FixedUpdate to move at 20 times its x.
    /// </summary>
    private Vector2 sprintDir = Vector2.right;

    /// <summary>
    /// Grounded flag from the previous physics step; with isGrounded it detects the landing step
    /// for prop1012.
    /// </summary>
    bool wasisGrounded;


    /// <summary>
    /// Last whole-number cell where prop1015 fired; skill 10006 starts here, and it fires again
    /// only when the rounded position changes.
    /// </summary>
    private Vector3 prop1015Pos = Vector2.zero;



    public Vector2 doorDir = Vector2.right;

    /// <summary>
    /// Hit-invulnerability flag; Wound sets it on a hit and the controller's isBeAtkAct callback
    /// clears it, and Wound ignores all damage in between.
    /// </summary>
    public bool isnoBEAtk;

    private LineRenderer Atkline;

    /// <summary>
    /// True on frames when the move stick points hard down (y below -0.7 with length above 0.5); it
    /// drops the player through one-way platforms and arms the prop1012 landing skill.
    /// </summary>
    bool iskeyDownjump;

    public override void Initialize(RoleAttribute attribute)
    {

        // Layer, controller events and Spine callbacks must be wired before anything else, because
        // Update, FixedUpdate and the animation-completion logic depend on them.
        _transform.gameObject.layer = LayerMask.NameToLayer("Player");
        _Controller.onControllerCollidedEvent += onControllerCollider;
        _Controller.onCollisionStayEvent += onCollisionStayEvent;
        _Controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _Controller.onTriggerExitEvent += onTriggerExitEvent;

        _skeletonAnimation = _transform.GetComponent<Spine.Unity.SkeletonAnimation>();
        if (_skeletonAnimation != null)
        {
            // Complete drives state changes on animation end: sprint returns to normal, die moves
            // to end, and atk clears the overlay tracks.
            _skeletonAnimation.AnimationState.Complete += AnimationEnd_Event;
            _transform.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.Event += Skill_Event;

        }

        // The three base skills get shooters up front; other ids get one lazily in playSkill.
        // Dictionary.Add throws on a key that already exists, so running Initialize twice on one
        // instance fails here.
        SkillShooter atkShooter = new SkillShooter();
        atkShooter.InitSkill(_idAgent.globalID, 10001);
        _skillShooters.Add(10001, atkShooter);


        SkillShooter skill2Shooter = new SkillShooter();
        skill2Shooter.InitSkill(_idAgent.globalID, 10003);
        _skillShooters.Add(10003, skill2Shooter);

        SkillShooter boomShooter = new SkillShooter();
        boomShooter.InitSkill(_idAgent.globalID, 10007);
        _skillShooters.Add(10007, boomShooter);





        Debug.Log("初始化结束");
        _isinit = true;



        _boxCollider = _transform.gameObject.GetComponent<CapsuleCollider2D>();

        // tagpos holds the bind pose of the aim bone, and resetTagBone restores it after aiming.
        Bone tag = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("tag");

        tagpos = tag.GetLocalPosition();

        // The child "e" object starts hidden; the UI E button is what EInteraction shows and
        // hides.
        _Interaction = _transform.Find("e").gameObject;
        _Interaction.SetActive(false);

        // A zero mix time makes idle and run swap instantly instead of blending.
        _skeletonAnimation.SkeletonDataAsset.GetAnimationStateData().SetMix("idle", "run", 0);
        _skeletonAnimation.SkeletonDataAsset.GetAnimationStateData().SetMix("run", "idle", 0);

        // Button listeners are added here only if BattleUIMenuView.Instance already exists; each
        // call to updateKey adds another copy of every listener.
        updateKey();

        sprintObj = _transform.Find("sprint").gameObject;
        sprintObj.SetActive(false);

        PlayerState = PlayerState.normal;




        // The player object survives scene loads, so the same instance and its subscriptions carry
        // over between scenes.
        MonoBehaviour.DontDestroyOnLoad(_transform);



        PropManager.Instance.addProp(1000, false);


        Debug.Log("luck" + _attribute.Config.cd);


        Atkline = _transform.Find("CollimationLine").GetComponent<LineRenderer>();
        // The aim line starts with both points at the origin, so nothing is visible until
        // updateAtkLine gives it a real segment.
        Vector3[] poss = new Vector3[2] { new Vector3(), new Vector3() };
        Atkline.SetPositions(poss);
    }

    /// <summary>
    /// Wires each on-screen button to player actions. Presses only set flags or call skill methods;
    /// the flags are used later in Update and FixedUpdate.
    /// </summary>
    public void updateKey()
    {
        if (BattleUIMenuView.Instance)
        {
            BattleUIMenuView.Instance.KeyEBut.GetComponent<ButtonExtension>().onButtonDown.AddListener(() =>
            {

                EInteraction(true);

            });

            BattleUIMenuView.Instance.boomBut.GetComponent<ButtonExtension>().onButtonDown.AddListener(() =>
            {
                // This listener checks the bomb count, and PlayerPlaySkill checks it again before
                // spending a bomb.
                if (BattleManagers.Instance._playerAttribute.boom > 0)
                {
                    playSkill(10007);

                }
            });


            // A jump press is refused in end, die and sprint; otherwise it sets isJumpDown for the
            // next physics step to use.
            BattleUIMenuView.Instance.jumpBut.GetComponent<ButtonExtension>().onButtonDown.AddListener(() =>
            {
                if (PlayerState == PlayerState.end || PlayerState == PlayerState.die)
                {
                    return;
                }
                if (PlayerState == PlayerState.sprint)
                {
                    return;
                }


                isJumpDown = true;


            });

            BattleUIMenuView.Instance.jumpBut.GetComponent<ButtonExtension>().onPress.AddListener(() =>
            {
                if (PlayerState == PlayerState.end || PlayerState == PlayerState.die)
                {
                    return;
                }
                if (PlayerState == PlayerState.sprint)
                {
                    return;
                }


                isJumpKey = true;


            });

            // Releasing jump ends the held boost and resets the hover hold timer and its
            // one-toggle latch, so a new three-second hold is needed to toggle hover again.
            BattleUIMenuView.Instance.jumpBut.GetComponent<ButtonExtension>().onButtonUP.AddListener(() =>
            {
                wasisprop1011 = false;
                isJumpKey = false;
                prop1011time = 0;

            });


            BattleUIMenuView.Instance.sprintBut.GetComponent<ButtonExtension>().onButtonDown.AddListener(() =>
            {
                playSprint();

            });

            // Held attack stick: a push above 0.5 aims at the stick direction. Otherwise, if the
            // saved "isaim" option is on, it auto-aims at the nearest living enemy within 99
            // units. Either way it then fires skill 10001.
            BattleUIMenuView.Instance.Keypad2.GetComponent<ButtonExtension>().onPress.AddListener(() =>
            {

                if (PlayerState == PlayerState.end || PlayerState == PlayerState.die)
                {
                    return;
                }
                if (PlayerState == PlayerState.sprint)
                {
                    return;
                }


                if (BattleUIMenuView.Instance.Keypad2.GetComponent<SpeedKeypad>().keyLength > 0.5f)
                {

                    mousePos = BattleUIMenuView.Instance.Keypad2.GetComponent<SpeedKeypad>().tagpos;
                    // The tag bone is set 100 units out along the aim. The point is converted into
                    // the skeleton's local space and multiplied by ScaleX and ScaleY, so with
                    // ScaleX of -1 the x sign flips back and a flipped skeleton still aims the
                    // right way.
                    Vector2 aimDir = ((Vector2)mousePos).normalized;

                    Bone tagBone = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("tag");

                    Vector3 aimPoint = _skeletonAnimation.transform.InverseTransformPoint((Vector2)_transform.position + aimDir * 100);

                    aimPoint.x *= _skeletonAnimation.Skeleton.ScaleX;

                    aimPoint.y *= _skeletonAnimation.Skeleton.ScaleY;

                    tagBone.SetLocalPosition(aimPoint);

                    isatk = true;
                    playSkill(10001);
                    return;
                }



                if (PlayerSaveManager.Instance.GameData["isaim"].Value<bool>())
                {
                    Role target = null;
                    LayerMask mask = 1 << LayerMask.NameToLayer("Enemy");
                    Collider2D[] _list = Physics2D.OverlapCircleAll(position, 99, mask);

                    if (_list.Length > 0)
                    {

                        for (int i = 0; i < _list.Length; i++)
                        {
                            if (_list[i].GetComponent<IDAgent>() != null)
                            {
                                int id = _list[i].GetComponent<IDAgent>().globalID;
                                Role _role = BattleManagers.Instance.GetRole(id);
                                if (_role != null && _role._isAlive)
                                {
                                    // Nearest-enemy search: the current target is replaced only by
                                    // a strictly closer living role. For example, enemies at
                                    // distances 8 and 5 end with the one at 5.
                                    if (target != null && target._isAlive)
                                    {
                                        if (Vector2.Distance(target.position, position) > Vector2.Distance(_role.position, position))
                                        {
                                            target = _role;
                                        }
                                    }
                                    else
                                    {
                                        target = _role;
                                    }

                                }

                            }


                        }

                    }

                    if (target != null && target._isAlive)
                    {
                        Bone aim = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("aim_boby_atk_ikik");
                        Vector3 aimVect = _transform.TransformPoint(new Vector3(aim.WorldX, aim.WorldY));
                        // The aim starts from the aim bone's world point rather than the player
                        // origin, so the shot direction points from the arm to the target.
                        mousePos = (Vector2)(target.position - aimVect);
                        Vector2 aimDir = ((Vector2)mousePos).normalized;

                        Bone tagBone = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("tag");

                        Vector3 aimPoint = _skeletonAnimation.transform.InverseTransformPoint((Vector2)_transform.position + aimDir * 100);

                        aimPoint.x *= _skeletonAnimation.Skeleton.ScaleX;

                        aimPoint.y *= _skeletonAnimation.Skeleton.ScaleY;

                        tagBone.SetPositionSkeletonSpace(aimPoint);

                        isatk = true;
                        playSkill(10001);

                    }

                }


            });

            BattleUIMenuView.Instance.Skill2Keypad.GetComponent<ButtonExtension>().onButtonDown.AddListener(() =>
            {


                if (PlayerState == PlayerState.end || PlayerState == PlayerState.die)
                {
                    return;
                }
                if (PlayerState == PlayerState.sprint)
                {
                    return;
                }





                isatk = true;
                playSkill(10003);

            });



            // Releasing the attack stick clears isatk; on the next Update the state returns to
            // normal, the tag bone is reset and the line collapses.
            BattleUIMenuView.Instance.Keypad2.GetComponent<ButtonExtension>().onButtonUP.AddListener(() =>
            {
                isatk = false;
                updateAtkLine(new Vector2(0, 0), new Vector2(0, 0));
            });


            BattleUIMenuView.Instance.Skill2Keypad.GetComponent<ButtonExtension>().onButtonUP.AddListener(() =>
            {
                isatk = false;


            });

            BattleUIMenuView.Instance.OnePropBut.GetComponent<ButtonExtension>().onButtonUP.AddListener(() =>
            {
                if (BattleManagers.Instance._playerAttribute.OneProplist.Count > 0)
                {
                    PropManager.Instance.playOneProp(BattleManagers.Instance._playerAttribute.OneProplist[0], true);
                }


            });



        }
    }

    /// <summary>
    /// Starts a sprint only if playState allows it and the 0.5 s cooldown has run out. Until the
    /// "sprint" animation completes, FixedUpdate moves the player horizontally and Update ignores
    /// input.
    /// </summary>
    public void playSprint()
    {
        if (!playState(PlayerState.sprint))
        {
            return;
        }
        if (sprintCD <= 0)
        {
            sprintCD = 0.5f;
            sprintObj.SetActive(true);

            // Stick input wins; with the stick centred, the sprint follows the current facing
            // (FlipX means left).
            if (Horizontal > 0)
            {
                sprintDir = Vector2.right;
            }
            else if (Horizontal < 0)
            {
                sprintDir = Vector2.left;
            }
            else
            {
                sprintDir = _skeletonAnimation.skeleton.FlipX ? Vector2.left : Vector2.right;
            }
            MusicManager.Instance.playAudio("冲刺");
            // The sprint effect points right by default and is turned 180° about z for a leftward
            // sprint.
            sprintObj.transform.rotation = sprintDir.x > 0 ? Quaternion.Euler(new Vector3(0, 0, 0)) : Quaternion.Euler(new Vector3(0, 0, 180));

            PlayerState = PlayerState.sprint;

            // With prop1034 the collider becomes a trigger for the whole sprint so the player
            // passes through solid colliders, and Wound ignores hits in this state;
            // AnimationEnd_Event turns it back.
            if (prop1034)
            {
                _boxCollider.isTrigger = true;
            }

            updateSpineAni(0, "sprint", false);
            spinename = "sprint";

            // Any aim pose and aim line are dropped at sprint start.
            resetTagBone();
            updateAtkLine(new Vector2(0, 0), new Vector2(0, 0));
        }


    }

    /// <summary>
    /// Draws the aim line from start along dir to the first blocker on the listed layers within 99
    /// units, or to full length if nothing is hit. Callers pass zero vectors to clear it, and
    /// nothing changes when the saved "atk_line" option is off.
    /// </summary>
    public void updateAtkLine(Vector2 start, Vector2 dir)
    {
        if (!PlayerSaveManager.Instance.GameData["atk_line"].Value<bool>())
        {
            return;
        }


        dir = dir.normalized;
        LayerMask layer = (1 << LayerMask.NameToLayer("Enemy"))
         | (1 << LayerMask.NameToLayer("Interaction")) | (1 << LayerMask.NameToLayer("Default"))
          | (1 << LayerMask.NameToLayer("Furniture")) | (1 << LayerMask.NameToLayer("PlayerCollide") | (1 << LayerMask.NameToLayer("Traversable")));

        RaycastHit2D hit2D = Physics2D.Raycast(start, dir, 99, layer);


        Vector3[] poss = new Vector3[2] { new Vector3(), new Vector3() };

        if (hit2D)
        {
            poss[0] = start;
            poss[1] = hit2D.point;
            Atkline.SetPositions(poss);
        }
        else
        {
            poss[0] = start;
            poss[1] = start + dir * 99;
            Atkline.SetPositions(poss);
        }


    }

    /// <summary>
    /// Gatekeeper for state changes. A compulsory request always passes. Otherwise end refuses
    /// everything, and sprint is also refused in die or while already sprinting. Every other
    /// request is allowed; for example, asking for normal while dead returns true.
    /// </summary>
    public bool playState(PlayerState state, bool isCompulsive = false)
    {
        if (isCompulsive)
        {
            return true;
        }
        if (PlayerState == PlayerState.end)
        {
            return false;
        }



        if (state == PlayerState.sprint)
        {
            if (PlayerState == PlayerState.die || PlayerState == PlayerState.end || PlayerState == PlayerState.sprint)
            {
                return false;
            }

        }
        return true;
    }


    /// <summary>
    /// Spine Complete handler, keyed by the finished animation's name; TrackEntry.ToString gives
    /// that name. Looping entries are ignored, and nothing runs once the state is end.
    /// </summary>
    public void AnimationEnd_Event(Spine.TrackEntry trackEntry)
    {
        if (PlayerState == PlayerState.end)
        {
            {
                return;
            }
        }

        if (!trackEntry.Loop)
        {
            if (trackEntry.ToString() == "atk" || trackEntry.ToString() == "atk_idle")
            {
                // Finishing atk or atk_idle clears overlay tracks 2–4, which releases the aim and
                // attack poses layered over track 0.
                _skeletonAnimation.AnimationState.ClearTrack(2);
                _skeletonAnimation.AnimationState.ClearTrack(3);
                _skeletonAnimation.AnimationState.ClearTrack(4);
            }

            if (trackEntry.ToString() == "sprint")
            {
                if (!playState(PlayerState.normal, true))
                {
                    return;
                }

                // The sprint effect stays visible 0.2 s after the sprint ends, while the state
                // returns to normal at once.
                GameManager.Instance.openTimeCoroutine(0.2f, () =>
                {
                    sprintObj.SetActive(false);
                });
                PlayerState = PlayerState.normal;

                if (prop1034)
                {
                    _boxCollider.isTrigger = false;
                }
            }

            // Finishing the death animation moves the state to end, clears pets and props, and
            // starts a timed sequence that spills the held props out of the orb before the end
            // menu opens.
            if (trackEntry.ToString() == "die")
            {
                if (!playState(PlayerState.end, true))
                {
                    return;
                }
                PlayerState = PlayerState.end;

                int n = 0;

                Transform orb = _transform.Find("OrbBlue");


                // The orb is mirrored to match the player's facing.
                if (_skeletonAnimation.skeleton.FlipX)
                {
                    orb.transform.localScale = new Vector3(-1, 1, 1);
                }
                else
                {
                    orb.transform.localScale = new Vector3(1, 1, 1);
                }




                MusicManager.Instance.playAudio("死亡");
                foreach (var item in BattleManagers.Instance._PatList.Values)
                {
                    PoolBeManager.Instance.unSpawn(item._transform.gameObject);

                }
                PropManager.Instance.clearProp();

                BattleManagers.Instance._PatList.Clear();



                GameManager.Instance.openTimeCoroutine2(1, () =>
                {


                    // n lives outside the callback and j inside it, so each run walks PropList
                    // from the start and spawns only the entry at index n. The first run spawns
                    // entry 0, the next entry 1, and so on, while the orb rises 0.02 each time.
                    int j = 0;


                    foreach (var item in BattleManagers.Instance._playerAttribute.PropList.Values)
                    {
                        if (j == n)
                        {
                            PropManager.Instance.createProps(item, orb.transform.position + new Vector3(0, 0.5f));
                        }
                        j++;
                    }
                    n++;

                    if (orb != null)
                    {
                        orb.transform.position = orb.transform.position + new Vector3(0, 0.02f);
                    }

                }, () =>
                {
                    // Restores normal time, which update_isAlive slowed to 0.2 at death, before
                    // showing the end menu.
                    Time.timeScale = 1;
                    GameEndMenuView.Instance.gameObject.SetActive(true);
                });

                orb.gameObject.SetActive(true);


            }
        }
    }

    /// <summary>
    /// Plays alternate footstep sounds on the run animation's "run1" and "run2" events.
    /// </summary>
    public void Skill_Event(TrackEntry trackEntry, Spine.Event e)
    {

        if (e.ToString() == "run1")
        {
            MusicManager.Instance.playAudio("奔跑右");
        }
        else if (e.ToString() == "run2")
        {
            MusicManager.Instance.playAudio("奔跑左");
        }
    }

    public void resetTagBone()
    {
        Bone tagBone = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("tag");

        tagBone.SetLocalPosition(tagpos);
    }
    /// <summary>
    /// Per-frame input step: reads both sticks, counts the hover hold, ticks every skill shooter
    /// and refreshes the E prompt. It does nothing while dead, ending, changing rooms or sprinting,
    /// so held inputs are not read then.
    /// </summary>
    public override void Update(float dt)
    {
        if (PlayerState == PlayerState.end || PlayerState == PlayerState.die || PlayerState == PlayerState.nextRoom)
        {
            return;
        }

        if (PlayerState == PlayerState.sprint)
        {
            return;
        }

        Vector2 Keypad1 = BattleUIMenuView.Instance.Keypad1.GetComponent<SpeedKeypad>().tagpos;
        Horizontal = Keypad1.x;
        iskeyDownjump = false;
        // Down counts only past -0.7 on y with the stick pushed over half its length, so slight
        // downward drift while running does not drop the player through platforms.
        if (Keypad1.y < -0.7 && BattleUIMenuView.Instance.Keypad1.GetComponent<SpeedKeypad>().keyLength > 0.5f)
        {
            iskeyDownjump = true;
        }




        Vertical = Keypad1.y;



        mousePos = BattleUIMenuView.Instance.Keypad2.GetComponent<SpeedKeypad>().tagpos;


        if (isJumpKey)
        {
            // Holding jump for three seconds with prop1011 toggles hover. wasisprop1011 allows one
            // toggle per hold, and releasing the button resets both the timer and the latch.
            if (prop1011)
            {
                prop1011time += dt;

                if (!wasisprop1011 && prop1011time >= 3)
                {
                    Debug.Log("isprop1011--" + isprop1011);

                    wasisprop1011 = true;
                    isprop1011 = !isprop1011;

                    if (isprop1011)
                    {
                        // Hover turns off gravity and one-way collision and shows the trail
                        // effects; leaving hover restores base gravity and one-way collision.
                        _Controller.gravityScale = 0;
                        _Controller.isOne_way = false;

                        _transform.Find("tuowei").gameObject.SetActive(true);
                        _transform.Find("lizi1").gameObject.SetActive(true);
                    }
                    else
                    {
                        _Controller.gravityScale = _Controller.BaseGravityScale;
                        _transform.Find("tuowei").gameObject.SetActive(false);
                        _transform.Find("lizi1").gameObject.SetActive(false);



                        _Controller.isOne_way = true;
                    }



                }

            }
        }






        // Called with false every frame only to show or hide the E prompt; the E button calls it
        // with true to act.
        EInteraction(false);
        foreach (var item in _skillShooters.Values)
        {
            item.Update(dt);
        }



        // With no attack held, the state is forced back to normal each frame, which is how the atk
        // state set by PlayerPlaySkill ends. The aim bone and line are also reset.
        if (!isatk)
        {
            if (!playState(PlayerState.normal))
            {
                return;
            }
            PlayerState = PlayerState.normal;
            resetTagBone();
            updateAtkLine(new Vector2(0, 0), new Vector2(0, 0));
        }
    }
    public void nextRoomRun()
    {
        // Walks through the door at 5 units/s along doorDir using the game's fixed step.
        _Controller.move(doorDir * 5, GameManager._fixedUpdateTimeNum, true);
        updateSpineAni(0, "run", true);

    }

    public void nextRoomIdle()
    {
        updateSpineAni(0, "idle", true);
    }

    /// <summary>
    /// Physics step: applies sprint, hover or normal walking and jumping to the controller, then
    /// picks the animation. Each branch that returns early skips the isJumpDown reset at the end.
    /// </summary>
    public override void FixedUpdate(float dt)
    {
        // prop1017 fires skill 10017 on every step, even before the state checks; how often it
        // actually goes off is left to the checks in PlayerPlaySkill.
        if (prop1017)
        {
            playSkill(10017);
        }
        if (PlayerState == PlayerState.nextRoom)
        {
            return;
        }


        if (PlayerState == PlayerState.end || PlayerState == PlayerState.die)
        {
            if (_transform != null)
            {
                // When dead, a zero move is still sent so the controller keeps applying gravity
                // and the body settles.
                _Controller.move(new Vector3(0, 0, 0), dt, true);
            }
            return;
        }

        if (PlayerState == PlayerState.sprint)
        {


            // Sprint moves at 20 units/s horizontally, with the gravity flag off.
            _Controller.move(new Vector3(sprintDir.x * 20, 0, 0), dt, false);
            return;
        }
        if (sprintCD > 0)
        {
            sprintCD -= dt;
        }

        isGrounded = _Controller.isGrounded;

        float x = 0;
        if (Horizontal != 0)
        {
            x = Horizontal;
            if (!isatk)
            {
                // The sprite flips to the move direction only when not attacking, so an attack
                // keeps the facing the skill set.
                _skeletonAnimation.skeleton.FlipX = Horizontal < 0;
            }
        }

        x = Mathf.Clamp(x, -1, 1);

        float y = 0;

        // Hover: vertical input moves freely; with none, the player bobs, alternating ±0.08 ×
        // speed every half second. With speed 5 that is 0.4 units/s up, then down.
        if (isprop1011)
        {
            y = 0;
            if (Vertical == 0)
            {

                hoverTime += dt;
                if (hoverTime > 0.5f)
                {
                    hoverTime = 0;
                    hoverBob *= -1;
                }
                y = 0.4f * hoverBob;
            }
            else
            {
                y = Vertical;
            }

            _Controller.move(new Vector3(x * _attribute.Config.speed, y * _attribute.Config.speed, 0), dt, true);

            updateSpineAni(dt);
        }
        else
        {
            if (iskeyDownjump)
            {
                // Holding down disables one-way collision and re-enables it 0.1 s later; each step
                // the stick stays down schedules another re-enable.
                _Controller.isOne_way = false;

                GameManager.Instance.openTimeCoroutine(0.1f, () =>
                {
                    _Controller.isOne_way = true;
                });
            }

            // Normal movement keeps the controller's current vertical speed and adds jump impulses
            // on top of it.
            y = _Controller.velocity.y;



            // The boost check runs before a new jump starts, so the take-off step itself gets no
            // boost; the boost comes on the following steps while the key is held.
            if (isJump)
            {
                jumpTimeCounter += dt;
                if (jumpTimeCounter > jumpTimeCounterNum)
                {
                    isJump = false;
                }
                if (isJump && isJumpKey)
                {
                    y += jumpCounterNum;
                }
            }
            if (isGrounded)
            {
                LayerMask layer = 1 << LayerMask.NameToLayer("one_way");
                // A jump pad is a one-way collider within 1 unit whose name is longer than five
                // characters and starts with "jump". It launches at y = 19 and sets the counter to
                // the window length so the next step closes the window, giving no held boost.
                Collider2D _Collider = Physics2D.OverlapCircle(_transform.position + new Vector3(0, 0.1f), 1, layerMask: layer);

                if (_Collider && _Collider.gameObject.name.Length > 5 && _Collider.gameObject.name.Substring(0, 4) == "jump")
                {
                    MusicManager.Instance.playAudio("跳跃");
                    isJumpDown = false;
                    isJump = true;
                    y = 19;
                    jumpTimeCounter = jumpTimeCounterNum;
                }
            }

            // A ground jump needs a press on a grounded step; in the air a press spends one of
            // Jumpnum and spawns a burst effect that is unspawned after 0.5 s.
            if (isGrounded && isJumpDown)
            {
                isJump = true;
                y = _attribute.Config.jump;
                jumpTimeCounter = 0;
                MusicManager.Instance.playAudio("跳跃");

            }
            else if (!isGrounded && isJumpDown && Jumpnum > 0)
            {

                Jumpnum--;
                isJump = true;

                y = _attribute.Config.jump;
                jumpTimeCounter = 0;
                GameObject NovaBlue = PoolBeManager.Instance.spawnObj("Prefab/Skill", "NovaBlue", Vector3.one, _transform.position).gameObject;
                GameManager.Instance.openTimeCoroutine(0.5f, () =>
                {
                    PoolBeManager.Instance.unSpawn(NovaBlue);

                });
                MusicManager.Instance.playAudio("跳跃");


            }

            // Air jumps refill only after the jump checks, so an air jump cannot happen on the
            // same step as landing.
            if (isGrounded)
            {
                Jumpnum = initJumpnum;

            }



            _Controller.move(new Vector3(x * _attribute.Config.speed, y, 0), dt, true);



            // prop1015 fires skill 10006 each time the walking player crosses into a new rounded
            // cell; moving from x 2.4 to 2.6 changes the cell from 2 to 3.
            if (isGrounded && x != 0 && prop1015)
            {
                Vector3 cell = new Vector3(Mathf.RoundToInt(_transform.position.x), Mathf.RoundToInt(_transform.position.y));
                if (cell != prop1015Pos)
                {
                    prop1015Pos = cell;
                    playSkill(10006);
                }
            }

            // prop1012 fires skill 10004 only on the landing step, and only while the stick is
            // held down.
            if (prop1012 && isGrounded && !wasisGrounded && iskeyDownjump)
            {
                playSkill(10004);

            }


        }

        updateSpineAni(dt);

        // Stored after the landing check so the next step can tell a fresh landing from standing
        // still.
        wasisGrounded = isGrounded;

        isJumpDown = false;

    }

    /// <summary>
    /// Chooses the track-0 animation from state: in hover from vertical velocity only, on ground
    /// run or idle, and in the air jump_up or jump_down. The setter below skips names already
    /// playing.
    /// </summary>
    public void updateSpineAni(float dt)
    {
        if (!playState(PlayerState.normal))
        {
            return;
        }
        if (isprop1011)
        {
            if (_Controller.velocity.y < 0 && spinename != "jump_down")
            {
                updateSpineAni(0, "jump_down", true);
            }
            if (_Controller.velocity.y > 0 && spinename != "jump_up")
            {
                updateSpineAni(0, "jump_up", true);

            }


            if (_Controller.velocity.y == 0 && spinename != "idle")
            {
                updateSpineAni(0, "idle", true);
            }
        }
        else
        {
            if (isGrounded)
            {
                if (Horizontal != 0)
                {
                    if (spinename != "run" && spinename != "jump_land")
                    {
                        if (isatk && _skeletonAnimation.skeleton.FlipX != Horizontal > 0)
                        {
                            updateSpineAni(0, "run", true);

                        }
                        else
                        {
                            updateSpineAni(0, "run", true);

                        }



                    }
                }
                else
                {
                    if (spinename != "idle" && spinename != "jump_land")
                    {
                        updateSpineAni(0, "idle", true);

                    }
                }
            }
            else
            {

                if (_Controller.velocity.y < 0 && !isGrounded)
                {
                    if (spinename != "jump_down")
                    {
                        updateSpineAni(0, "jump_down", false);
                    }
                }
                if (_Controller.velocity.y > 0)
                {
                    if (spinename != "jump_up")
                    {
                        updateSpineAni(0, "jump_up", false);
                    }

                }
            }
        }

    }



    /// <summary>
    /// Sets the animation on a track only when the name differs from spinename, so calling it every
    /// physics step never restarts an animation. Once "die" is set, every later call is ignored.
    /// </summary>
    public void updateSpineAni(int layer, string name, bool loop)
    {
        if (spinename == "die")
        {
            return;
        }
        if (spinename != name)
        {


            _skeletonAnimation.AnimationState.SetAnimation(layer, name, loop);
            spinename = name;
        }
    }

    /// <summary>
    /// Damage entry point. It returns without effect when dead or ending, inside the
    /// hit-invulnerability window, while sprinting with prop1034, or on a prop1018 dodge. Otherwise
    /// it cancels hover, takes damage from blue HP first, then from HP, and starts knockback.
    /// </summary>
    public override void Wound(int hp, int hpType, Vector3 vector)
    {

        if (PlayerState == PlayerState.die || PlayerState == PlayerState.end)
        {
            return;
        }

        if (isnoBEAtk)
        {
            return;
        }
        if (prop1034 && PlayerState == PlayerState.sprint)
        {
            return;
        }

        // Random.Range with ints returns 0–99, so with luck 30 the dodge needs a roll below 15, a
        // 15% chance.
        if (prop1018 && Random.Range(0, 100) < _attribute.Config.luck / 2)
        {
            return;
        }
        MusicManager.Instance.playAudio("受伤");

        if (isprop1011)
        {
            isprop1011 = false;
            _Controller.gravityScale = _Controller.BaseGravityScale;

            _transform.Find("tuowei").gameObject.SetActive(false);
            _transform.Find("lizi1").gameObject.SetActive(false);

            _Controller.isOne_way = true;
        }

        hp = 5;

        // Blue HP absorbs first: with 5 damage and 3 blue HP, blue HP loses 3 and the remaining 2
        // goes to HP. With 8 blue HP it absorbs all 5 and HP is untouched.
        if (hp > 0 && BattleManagers.Instance._playerAttribute.bluehp > 0)
        {
            if (BattleManagers.Instance._playerAttribute.bluehp >= hp)
            {
                BattleManagers.Instance.BlueHP(hp);
                hp = 0;
            }
            else
            {

                hp -= BattleManagers.Instance._playerAttribute.bluehp;
                BattleManagers.Instance.BlueHP(BattleManagers.Instance._playerAttribute.bluehp);
            }
        }
        if (hp != 0)
        {
            BattleManagers.Instance.hp(hp);

        }
        GameManager.Log("受伤" + hp);
        if (_isAlive)
        {

            // Invulnerability lasts until the controller runs isBeAtkAct; a new hit cannot land
            // before then.
            isnoBEAtk = true;
            _transform.GetComponent<Animator>().SetTrigger("isBeAtk");
            _Controller.isBeAtkAct = () =>
            {
                isnoBEAtk = false;
            };

            hitFlight(vector);

        }


    }

    /// <summary>
    /// Death check. An available prop1035 save or a remaining prop1026 charge is used instead of
    /// dying. Otherwise the player enters die, plays the death animation and slows time to 0.2; the
    /// end of that animation does the rest.
    /// </summary>
    public void update_isAlive()
    {
        if (!_isAlive)
        {

            if (prop1035 && prop1035s())
            {
                return;
            }

            if (prop1026 > 0)
            {
                prop1026s();
                return;
            }



            PlayerState = PlayerState.die;
            updateSpineAni(0, "die", false);
            Time.timeScale = 0.2f;
        }

    }
    /// <summary>
    /// Knockback away from the damage source, horizontally only. Sources with x of 0, such as traps
    /// passing Vector2.zero, cause none. A player at x 3 hit from x 5 is pushed left.
    /// </summary>
    public void hitFlight(Vector2 vector)
    {

        if (vector.x == 0)
        {
            return;
        }
        Vector2 dir = (Vector2)_transform.position - vector;
        _Controller.jitui(dir.x > 0 ? Vector3.right : Vector3.left, 0.1f);

    }



    /// <summary>
    /// Runs one skill in a fixed order of checks: aim line for Hero skills, config lookup,
    /// cooldown, then the bomb and prop1015 cases, which skip the mp cost. After that come the mp
    /// check and deduction, and finally per-skill aiming and animation before the shooter starts.
    /// </summary>
    public void PlayerPlaySkill(int id)
    {
        // The line is drawn before the cooldown and mp checks, so it updates even when the skill
        // does not fire.
        if (_skillShooters[id]._spellCfg.skill_type == SkillType.Hero)
        {
            Bone aim = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("aim_boby_atk_ikik");
            Vector3 aimVect = _transform.TransformPoint(new Vector3(aim.WorldX, aim.WorldY));
            updateAtkLine(aimVect, mousePos);
        }

        SkillCfg _spellCfg = GameManager.Instance.config.GetSkillSpell(id);
        if (_spellCfg == null)
        {
            Debug.LogError("Can not find skill: " + id);
            return;
        }
        if (!_skillShooters[id].CDComplete())
        {
            GameManager.Log("cd" + id);

            return;
        }






        // Skill 10007 spends one bomb and fires at the player's position with no direction; with
        // no bombs it falls through to the mp path.
        if (id == 10007 && BattleManagers.Instance._playerAttribute.boom > 0)
        {
            BattleManagers.Instance.boom(-1);
            _skillShooters[id].startSkill(position, _attribute, Vector2.zero);
            return;
        }

        // Skill 10006 from prop1015 starts at the stored cell, not at the player.
        if (id == 10006 && prop1015)
        {
            _skillShooters[id].startSkill(prop1015Pos, _attribute, mousePos);
            return;
        }

        if (_attribute.Config.mp < _spellCfg.mp)
        {
            Debug.Log("mp" + _attribute.Config.mp);
            return;
        }
        BattleManagers.Instance.mp(_spellCfg.mp);

        if (id == 10003)
        {
            // Skill 10003 plays aim and atk on tracks 2 and 3, and atk_idle on track 4 only from
            // idle, so the run animation keeps the legs moving otherwise.
            PlayerState = PlayerState.atk;
            if (spinename == "idle")
            {
                _skeletonAnimation.AnimationState.SetAnimation(2, "aim", false);
                _skeletonAnimation.AnimationState.SetAnimation(3, "atk", false);
                _skeletonAnimation.AnimationState.SetAnimation(4, "atk_idle", false);
            }
            else
            {
                _skeletonAnimation.AnimationState.SetAnimation(2, "aim", false);
                _skeletonAnimation.AnimationState.SetAnimation(3, "atk", false);

            }
            Vector2 facingDir = new Vector2((_skeletonAnimation.skeleton.FlipX ? -1 : 1), 0).normalized;
            Role target = null;
            LayerMask mask = (1 << LayerMask.NameToLayer("Enemy"));

            float r = _attribute.Config.sight;
            Collider2D[] _list = Physics2D.OverlapCircleAll(position, r, mask);
            // The target is the first enemy in OverlapCircleAll's order within sight range that
            // has no Default or Interaction collider in the way, not necessarily the nearest. With
            // none found, the shot goes along the facing direction.
            if (_list.Length > 0)
            {

                for (int i = 0; i < _list.Length; i++)
                {
                    if (_list[i].GetComponent<IDAgent>() != null)
                    {
                        int enemyId = _list[i].GetComponent<IDAgent>().globalID;
                        Role _role = BattleManagers.Instance.GetRole(enemyId);
                        float d = Vector2.Distance(position, _role.position);


                        LayerMask layer = (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Interaction"));

                        Vector2 direction = _role.position - position;

                        RaycastHit2D blocker = Physics2D.Raycast(position, direction, d, layerMask: layer);

                        if (blocker)
                        {
                            continue;
                        }

                        target = _role;

                        break;

                    }


                }

            }
            Vector2 shotDir = facingDir;
                if (target != null && target._isAlive)
                {
                    Bone aim = _transform.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.FindBone("aim_boby_atk_ikik");
                    Vector3 aimVect = _transform.TransformPoint(new Vector3(aim.WorldX, aim.WorldY));
                    shotDir = target.position - aimVect;
                    shotDir = shotDir.normalized;
                }


            _skillShooters[id].startSkill(position, _attribute, shotDir);
            return;
        }

        if (id == 10001)
        {
            PlayerState = PlayerState.atk;
            // Skill 10001 faces the aim direction; with no aim input it shoots along the current
            // facing.
            mousePos = mousePos.normalized;
            if (mousePos == Vector3.zero)
            {
                mousePos = _skeletonAnimation.skeleton.FlipX ? new Vector3(-1, 0) : new Vector3(1, 0);
            }
            else
            {
                _skeletonAnimation.skeleton.FlipX = mousePos.x < 0;
            }


            if (spinename == "idle")
            {
                _skeletonAnimation.AnimationState.SetAnimation(2, "aim", false);
                _skeletonAnimation.AnimationState.SetAnimation(3, "atk", false);
                _skeletonAnimation.AnimationState.SetAnimation(4, "atk_idle", false);
            }
            else
            {
                _skeletonAnimation.AnimationState.SetAnimation(2, "aim", false);
                _skeletonAnimation.AnimationState.SetAnimation(3, "atk", false);

            }

            // prop1013 and prop1021 each roll against luck out of 100 to fire a follow-up skill,
            // and both run before this skill's own shooter starts.
            if (prop1013)
            {
                if (Random.Range(0, 100) < BattleManagers.Instance.player._attribute.Config.luck)
                {
                    playSkill(10005);
                }
            }

            if (prop1021)
            {
                if (Random.Range(0, 100) < BattleManagers.Instance.player._attribute.Config.luck)
                {
                    playSkill(10016);
                }
            }


        }





        _skillShooters[id].startSkill(position, _attribute, mousePos);


        _skillShooters[id].skillEndAction = () =>
        {
        };

    }
    /// <summary>
    /// Skill entry point for every caller. An unknown id gets a SkillShooter registered before it
    /// runs, so prop skills need no setup in Initialize.
    /// </summary>
    public void playSkill(int id)
    {
        if (_skillShooters.ContainsKey(id))
        {
            PlayerPlaySkill(id);
            return;
        }
        else
        {
            SkillCfg _spellCfg = GameManager.Instance.config.GetSkillSpell(id);

            SkillShooter skillShooter = new SkillShooter();
            skillShooter.InitSkill(_idAgent.globalID, id);
            _skillShooters.Add(id, skillShooter);
            PlayerPlaySkill(id);
        }


    }

    /// <summary>
    /// Solid-collision handler: deals sprint contact damage with prop1033, collects pickups on the
    /// Goods layer, and opens portals on contact. Pickups are destroyed only when the manager
    /// accepts them, so refused items stay in the world.
    /// </summary>
    void onControllerCollider(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            if (collision.gameObject.GetComponent<IDAgent>() != null)
            {

                if (prop1033)
                {
                    if (PlayerState == PlayerState.sprint)
                    {
                        BattleManagers.Instance.GetRole(collision.gameObject.GetComponent<IDAgent>().globalID).Wound(20, 1, position);
                    }
                }
            }

        }


        if (collision.gameObject.layer == LayerMask.NameToLayer("Goods"))
        {
            if (collision.gameObject.tag == "goods")
            {
                // "goods" items carry their index as the whole object name, and a name that does
                // not parse as a number is ignored.
                int index = 0;
                if (int.TryParse(collision.gameObject.name, out index))
                {
                    Debug.Log("得到了道具=" + index);
                    if (PropManager.Instance.getOneProp(index))
                    {
                        MonoBehaviour.Destroy(collision.gameObject);
                    }
                }
            }

            if (collision.gameObject.tag == "prop")
            {
                if (collision.gameObject.GetComponent<PropObjMenuView>() != null)
                {
                    if (PropManager.Instance.addProp(collision.gameObject.GetComponent<PropObjMenuView>().propid, true))
                    {
                        MonoBehaviour.Destroy(collision.gameObject);

                    }
                }
                else
                {
                    Debug.Log("得到了道具=" + collision.gameObject.name);
                    // Without a PropObjMenuView, the prop id is read from the first four
                    // characters of the object name, which int.Parse requires to be digits.
                    if (PropManager.Instance.addProp(int.Parse(collision.gameObject.name.Substring(0, 4)), true))
                    {
                        MonoBehaviour.Destroy(collision.gameObject);
                    }
                }
            }

            if (collision.gameObject.name == "money")
            {
                Debug.Log("得到了钱=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10008))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }

            if (collision.gameObject.name == "money5")
            {
                Debug.Log("得到了钱=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10009))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }
            if (collision.gameObject.name == "money10")
            {
                Debug.Log("得到了钱=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10010))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }

            if (collision.gameObject.name == "boom")
            {
                Debug.Log("得到了炸弹=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10002))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }


            if (collision.gameObject.name == "key")
            {
                Debug.Log("得到了钥匙=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10001))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }
            if (collision.gameObject.name == "red5")
            {
                Debug.Log("得到了5hp=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10003))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }

            if (collision.gameObject.name == "red10")
            {
                Debug.Log("得到了10hp=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10005))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }
            }



            if (collision.gameObject.name == "bluehp5")
            {
                Debug.Log("得到了5蓝血=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10004))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }

            }
            if (collision.gameObject.name == "bluehp10")
            {
                Debug.Log("得到了10蓝血=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10006))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }

            }

            if (collision.gameObject.name == "cell")
            {
                Debug.Log("得到了1电池=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10007))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }

            }
            if (collision.gameObject.name == "crystal")
            {
                Debug.Log("得到了1电池=" + collision.gameObject.name);
                if (PropManager.Instance.addGoods(10011))
                {
                    MonoBehaviour.Destroy(collision.gameObject);
                }

            }

            if (collision.gameObject.name == "StartGame")
            {
                Debug.Log("开始游戏");
                HomeManager.Instance.StartGame();

            }
        }


        if (collision.gameObject.tag == "portal")
        {
            if (collision.gameObject.GetComponent<PortalMenuView>() != null)
            {
                collision.gameObject.GetComponent<PortalMenuView>().openPortal();

            }

        }

    }

    /// <summary>
    /// Deals 5 damage for every stay callback on a trap-tagged object on the trap layer; the
    /// hit-invulnerability window in Wound spaces the hits out.
    /// </summary>
    void onCollisionStayEvent(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("trap"))
        {
            if (collision.gameObject.tag == "trap")
            {

                if (collision.gameObject.name == "trap")
                {
                    Wound(5, 1, Vector2.zero);

                }
                else if (collision.gameObject.name == "firp")
                {
                    Wound(5, 1, Vector2.zero);

                }
                else
                {
                    Wound(5, 1, Vector2.zero);
                }
            }
        }
    }

    /// <summary>
    /// Trigger handler: sprint contact damage as in onControllerCollider for contacts reported as
    /// triggers, then door names that move to the next room, and enemy triggers that start combat.
    /// Door triggers are ignored while already changing rooms, so one door cannot fire twice.
    /// </summary>
    void onTriggerEnterEvent(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            if (collision.gameObject.GetComponent<IDAgent>() != null)
            {

                if (prop1033)
                {
                    if (PlayerState == PlayerState.sprint)
                    {
                        BattleManagers.Instance.GetRole(collision.gameObject.GetComponent<IDAgent>().globalID).Wound(20, 1, position);
                    }
                }
            }

        }


        if (PlayerState == PlayerState.nextRoom)
        {
            return;
        }

        if (collision.gameObject.name == "left1")
        {
            Debug.Log("左上门");
            // Door names map to room offsets: left1 (-1,0), right1 (1,0), left2 (-1,-1), right2
            // (1,-1).
            LevelManager.Instance.nextRoom(new Vector2(-1, 0));
        }

        if (collision.gameObject.name == "right1")
        {
            Debug.Log("右上门");
            LevelManager.Instance.nextRoom(new Vector2(1, 0));
        }

        if (collision.gameObject.name == "left2")
        {
            Debug.Log("左下门");
            LevelManager.Instance.nextRoom(new Vector2(-1, -1));
        }

        if (collision.gameObject.name == "right2")
        {
            Debug.Log("右下门");
            LevelManager.Instance.nextRoom(new Vector2(1, -1));
        }

        if (collision.gameObject.tag == "Enemy")
        {


            BattleManagers.Instance.StartCombat();
        }
    }

    void onTriggerExitEvent(Collider2D collision)
    {

    }

    /// <summary>
    /// Finds something to interact with and shows the E prompt for it; with isE true it also acts.
    /// The prompt is hidden first and stays hidden during combat.
    /// </summary>
    public void EInteraction(bool isE)
    {
        open(false);
        if (BattleManagers.Instance.isAtk)
        {
            return;
        }

        LayerMask layer = (1 << LayerMask.NameToLayer("Furniture"))
        | (1 << LayerMask.NameToLayer("OperableFurniture"))
          | (1 << LayerMask.NameToLayer("Traversable"))
          | (1 << LayerMask.NameToLayer("Interaction"))
          ;
        // First a 1-unit ray upward from just below the player's origin; each furniture,
        // traversable or interaction hit goes to rayData. The sideways door check runs only when
        // this ray hits nothing.
        RaycastHit2D[] hit2s = Physics2D.RaycastAll(_transform.position + new Vector3(0, -0.3f), Vector2.up, 1, layer);

        if (hit2s.Length > 0)
        {


            for (int i = 0; i < hit2s.Length; i++)
            {
                rayData(hit2s[i].collider.gameObject, isE);
            }
        }
        else
        {
            layer = 1 << LayerMask.NameToLayer("Interaction")
        ;

            Vector2 dir = Vector2.right;

            if (_skeletonAnimation.skeleton.FlipX)
            {

                dir = Vector2.left;
            }

            hit2s = Physics2D.RaycastAll(_transform.position + new Vector3(0, 0.3f), dir, 1, layer);

            Debug.DrawLine(_transform.position + new Vector3(0, 0.3f), _transform.position + new Vector3(0, 0.3f) + (Vector3)dir, Color.blue);

            if (hit2s.Length > 0)
            {
                for (int i = 0; i < hit2s.Length; i++)
                {


                    if (hit2s[i].collider.GetComponent<DoorMenuView>())
                    {
                        // Only doors to rooms other than hide and normal rooms show the prompt and
                        // open on E.
                        if (hit2s[i].collider.GetComponent<DoorMenuView>().Room.roomType != RoomEnum.hide && hit2s[i].collider.GetComponent<DoorMenuView>().Room.roomType != RoomEnum.normal)
                        {
                            open();

                            if (isE)
                            {
                                hit2s[i].collider.GetComponent<DoorMenuView>().openDoor();
                            }
                        }
                    }
                }
            }
        }


    }

    public void InformationData(string str)
    {
        // Spawns a message popup parented to the player at collider height.
        GameObject info = PoolBeManager.Instance.spawnObj("Prefab/UI", "information", _transform, Vector3.one, new Vector2(0, _boxCollider.size.y)).gameObject;



        info.GetComponent<InformationMenuView>().dataTXT.text = str;
    }
    /// <summary>
    /// The first matching case wins: goods boxes other than bomb boxes, shop items, machines,
    /// game-mode switches, the "end" exit and the two kinds of portal. Each shows the prompt, and
    /// acts only when isE is true.
    /// </summary>
    public void rayData(GameObject obj, bool isE)
    {

        if (obj.GetComponent<GoodsMenuView>() && obj.GetComponent<GoodsMenuView>()._goodBoxEnem != GoodBoxEnem.boom)
        {

            open();
            if (isE)
            {
                obj.GetComponent<GoodsMenuView>().openBox();
            }

        }
        else if (obj.tag == "shop")
        {
            open();
            if (isE)
            {

                // The shop item's name goes to every room view present on the map grid: shop, up
                // room and down room.
                if (LevelManager.Instance.map.Grid.GetComponent<ShopMenuView>() != null)
                {
                    LevelManager.Instance.map.Grid.GetComponent<ShopMenuView>().shopGoods(obj.name);

                }

                if (LevelManager.Instance.map.Grid.GetComponent<UPRoomMenuView>() != null)
                {
                    LevelManager.Instance.map.Grid.GetComponent<UPRoomMenuView>().shopGoods(obj.name);

                }

                if (LevelManager.Instance.map.Grid.GetComponent<DownRoomMenuView>() != null)
                {
                    LevelManager.Instance.map.Grid.GetComponent<DownRoomMenuView>().shopGoods(obj.name);

                }
            }

        }
        else if (obj.tag == "machine")
        {
            open();
            if (isE)
            {
                obj.GetComponent<MachineMenuView>().useMachine();
            }
        }
        else if (obj.GetComponent<GamePatternMenuView>())
        {
            open();
            if (isE)
            {

                obj.GetComponent<GamePatternMenuView>().changeGamePattern();
            }
        }
        else if (obj.name == "end")
        {
            open();
            if (isE)
            {
                LevelManager.Instance.nextLayer();
            }
        }
        else if (obj.tag == "portal" && obj.GetComponent<PortalMenuView>() != null)
        {
            open();
            if (isE)
            {
                BattleManagers.Instance.OpenPortal();

            }
        }
        else if (obj.tag == "portal" && obj.GetComponent<GoRoomObj>() != null)
        {
            open();
            if (isE)
            {
                LevelManager.Instance.transferAssignRoom(obj.GetComponent<GoRoomObj>().roomPos);

            }
        }
    }

    public void open(bool isopen = true)
    {
        BattleUIMenuView.Instance.KeyEBut.SetActive(isopen);
    }
}
