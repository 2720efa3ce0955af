/*
 * Turns touch input into weapon hit volumes and keeps combo and ammo state in step with the HUD.
 * Start caches the components of every swipe (trail), tap-gun and beam object into static parallel
 * arrays indexed by weapon number. It seeds each object from the matching Equip config and parks
 * it inactive with collisions off. Each LateUpdate first lets the pause button, the trap slot
 * icons and the weapon slot buttons consume the touch, then hands it to one handler chosen by
 * Equip.WeaponType, which moves the active weapon's collider and spends ammo. The static
 * TryCutCombo, TryCutComboPoints and CheckCutCombo share Damaged, PointsTaken, BonusTaken,
 * lastTarget and the active trail's time to group hits into combos, and weapon switches run
 * WeaponsOff, ChangeWeaponIcon and UpdateAmmo in that order.
 */
using System;
using UnityEngine;
using System.Linq;
using Drakkar;

public class Trail_Maker : MonoBehaviour
{
    public Transform CameraContainer;
    public Transform RumblePivot;
    /// <summary>
    /// One scene object per swipe, tap-gun and beam weapon; Start reads Equip.CutWeaponsConfig,
    /// GunWeaponsConfig and BeamWeaponsConfig at the same index, so each config must have at least
    /// as many entries as its array.
    /// </summary>
    public GameObject[] Trails;
    public GameObject[] Taps;
    public GameObject[] Beams;
    public Transform WeaponIconPoint;
    public Camera WeaponCamera;
    /// <summary>
    /// Static handles set in Start so static code can reach this component's transform and the main
    /// camera's transform.
    /// </summary>
    public static Transform _transform;
    public static Transform mainCameraTransform;
    public GameObject[] Traps3DIcons;
    public static int[] NumTagli = { 1, 1, 2, 2, 3 };
    public static int[] BonusFrame = { 0, 1, 1, 2, 3 };
    /// <summary>
    /// Parallel caches for the swipe weapons, all indexed by weapon number and filled once in
    /// Start; trails_go is assigned the Trails array reference itself.
    /// </summary>
    public static GameObject[] trails_go;
    public static Transform[] trails_tr;
    public static Rigidbody[] trails_rb;
    /// <summary>
    /// Position of each trail at the end of the previous HandleTrail call; the gap to the current
    /// position sizes the swipe collider.
    /// </summary>
    public static Vector3[] trails_opos;
    public static BoxCollider[] trails_col;
    public static TrailRenderer[] trails_trend;
    public static TrailComp[] trails_comp;
    /// <summary>
    /// Tap-gun caches, indexed by gun number, filled in Start from Taps.
    /// </summary>
    public static GameObject[] taps_go;
    public static Transform[] taps_tr;
    public static Rigidbody[] taps_rb;
    public static TrailRenderer[] taps_trend;
    public static TrailComp[] taps_comp;
    /// <summary>
    /// Beam caches, indexed by beam number; beams_col is resized every frame a beam is held.
    /// </summary>
    public static GameObject[] beams_go;
    public static Transform[] beams_tr;
    public static Rigidbody[] beams_rb;
    public static BoxCollider[] beams_col;
    public static TrailComp[] beams_comp;
    public static GameObject[] Traps3dIcons;
    /// <summary>
    /// Per-trail unit direction of the last swipe frame, zero while the finger is up; Start sets
    /// CutID to -1000000 and ComboCount to 0 for every trail.
    /// </summary>
    public static Vector2[] deltas;
    public static int[] CutID;
    public static int[] ComboCount;
    public static Trail_Maker instance;
    public Camera mainCamera;
    /// <summary>
    /// When false, LateUpdate returns at once, so no weapon moves or fires.
    /// </summary>
    public static bool Online = true;
    /// <summary>
    /// Shared combo state: Damaged counts hits after the one that opened the current combo window,
    /// PointsTaken sums the BonusPoints of counted cuts, and BonusTaken above 0 makes CheckCutCombo
    /// award the bonus combo.
    /// </summary>
    public static int Damaged = 0;
    public static int BonusTaken = 0;
    public static int PointsTaken = 0;
    public SoundFX OutOfAmmoSound;

    /// <summary>
    /// Counts a hit toward the swipe combo, ignoring an immediate repeat on the same target. The
    /// active trail's time marks when the window opened. A hit within Cuttable.ComboTime of it adds
    /// to Damaged, and a hit outside it opens a new window only while Damaged is 0, because a
    /// pending combo must first be closed by CheckCutCombo. Example with ComboTime 0.5 and time 0:
    /// hits at 10.0 and 10.3 leave time 10.0 and Damaged 1.
    /// </summary>
    public static void TryCutCombo(MonoBehaviour target)
    {
        if (target == lastTarget)
            return;

        lastTarget = target;

        if (Time.realtimeSinceStartup - trails_comp[Equip.WeaponSlots[0]].time <= Cuttable.ComboTime)
        {
            Damaged++;
        }
        else if (Damaged == 0)
            trails_comp[Equip.WeaponSlots[0]].time = Time.realtimeSinceStartup;

    }
    /// <summary>
    /// Same windowing as TryCutCombo, but opening a new window also clears PointsTaken and
    /// BonusTaken, and every counted cut adds its BonusPoints, including the one that opens the
    /// window.
    /// </summary>
    public static void TryCutComboPoints(Cuttable cutt)
    {
        if (cutt == lastTarget)
            return;

        lastTarget = cutt;

        if (Time.realtimeSinceStartup - trails_comp[Equip.WeaponSlots[0]].time <= Cuttable.ComboTime)
        {
            Damaged++;
        }
        else if (Damaged == 0)
        {
            trails_comp[Equip.WeaponSlots[0]].time = Time.realtimeSinceStartup;
            PointsTaken = 0;
            BonusTaken = 0;
        }
        // Runs after both branches, so a hit outside the window while a combo is still pending
        // still adds its points to that combo.
        PointsTaken += cutt.BonusPoints;
    }
    /// <summary>
    /// Called each SWIPE frame from LateUpdate. Once the window has expired with at least one extra
    /// hit counted, it awards the combo and resets the window start and all counters. Continuing
    /// the example, at 10.51 the window has run 0.51 s with Damaged 1, so a combo of 2 is reported.
    /// </summary>
    public static void CheckCutCombo()
    {
        if ((Damaged > 0) && (Time.realtimeSinceStartup - trails_comp[Equip.WeaponSlots[0]].time) > Cuttable.ComboTime)
        {
            if (BonusTaken > 0)
                GenerateBonusCombo();
            else
                GenerateCombo();

            // The window restarts at now rather than at zero, so a hit within ComboTime of this
            // moment counts straight into Damaged for a new combo.
            trails_comp[Equip.WeaponSlots[0]].time = Time.realtimeSinceStartup;
            Damaged = 0;
            BonusTaken = 0;
            PointsTaken = 0;
        }
    }
    /// <summary>
    /// Damaged counts hits after the first, so the combo length recorded in MaxCombo is Damaged +
    /// 1, while ComboNumber grows by Damaged alone.
    /// </summary>
    static void GenerateCombo()
    {
        Tutorial.ShowTutorial(TUTORIALS.TUT_COMBO);
        WaveSpawner_SC.LocalStats.MaxCombo = Mathf.Max(WaveSpawner_SC.LocalStats.MaxCombo, Damaged + 1);
        WaveSpawner_SC.LocalStats.ComboNumber += Damaged;
        WaveSpawner_SC.instance.AddPoints(PointsTaken);

        WaveSpawner_SC.instance.ShowCombo(false);
    }
    /// <summary>
    /// Bonus variant: adds Damaged + 1 to ComboNumber and leaves MaxCombo unchanged.
    /// </summary>
    static void GenerateBonusCombo()
    {
        Tutorial.ShowTutorial(TUTORIALS.TUT_BONUSCOMBO);
        WaveSpawner_SC.instance.ShowCombo(true);
        WaveSpawner_SC.instance.AddPoints(PointsTaken);
        WaveSpawner_SC.LocalStats.ComboNumber += Damaged + 1;
    }

    void Awake()
    {
        Debug.Log("Trail Maker Init");
    }
    void Start()
    {

        // Runs first because every loop below reads Equip's weapon configs.
        Equip.Init();



        // The GUI and MainSpawner prefabs are loaded from Resources and instantiated before any
        // cache is built.
        GameObject go_gui = Resources.Load("GUI") as GameObject;
        Instantiate(go_gui);

        GameObject spawner = Resources.Load("MainSpawner") as GameObject;
        Instantiate(spawner);


        instance = this;
        mainCameraTransform = mainCamera.transform;
        _transform = transform;

        // Requires a scene object named Ortho_Camera with a camera; all touch positions are
        // projected through it.
        orthoCamera = GameObject.Find("Ortho_Camera").camera;
        orthoCameraTransform = orthoCamera.transform;

        trails_go = Trails;
        trails_tr = new Transform[Trails.Length];
        trails_opos = new Vector3[Trails.Length];
        trails_rb = new Rigidbody[Trails.Length];
        trails_col = new BoxCollider[Trails.Length];
        trails_trend = new TrailRenderer[Trails.Length];
        trails_comp = new TrailComp[Trails.Length];
        taps_go = Taps;
        taps_tr = new Transform[Taps.Length];
        taps_rb = new Rigidbody[Taps.Length];
        taps_trend = new TrailRenderer[Taps.Length];
        taps_comp = new TrailComp[Taps.Length];
        beams_go = Beams;
        beams_tr = new Transform[Beams.Length];
        beams_rb = new Rigidbody[Beams.Length];
        beams_col = new BoxCollider[Beams.Length];
        beams_comp = new TrailComp[Beams.Length];
        deltas = new Vector2[Trails.Length];
        CutID = new int[Trails.Length];
        ComboCount = new int[Trails.Length];
        // Each weapon starts inactive with collision detection off, and the handlers turn on only
        // the selected one.
        for (int i = 0; i < Trails.Length; i++)
        {
            trails_tr[i] = Trails[i].transform;
            trails_opos[i] = trails_tr[i].position;
            trails_rb[i] = Trails[i].rigidbody;
            trails_trend[i] = Trails[i].GetComponent<TrailRenderer>();
            trails_col[i] = Trails[i].GetComponent<BoxCollider>();
            trails_comp[i] = Trails[i].GetComponent<TrailComp>();
            // Damage and Min_Ammo come from the config entry at the same index, and TrailNumber
            // stores the object's own index.
            trails_comp[i].Damage = Equip.CutWeaponsConfig[i].damage;
            trails_comp[i].Min_Ammo = Equip.CutWeaponsConfig[i].reload;
            trails_comp[i].TrailNumber = i;
            trails_rb[i].detectCollisions = false;
            trails_go[i].SetActiveRecursively(false);
            deltas[i] = Vector2.zero;
            CutID[i] = -1000000;
            ComboCount[i] = 0;
        }
        for (int i = 0; i < Taps.Length; i++)
        {
            taps_tr[i] = Taps[i].transform;
            taps_rb[i] = Taps[i].rigidbody;
            taps_trend[i] = Taps[i].GetComponent<TrailRenderer>();
            taps_comp[i] = Taps[i].GetComponent<TrailComp>();
            taps_comp[i].Damage = Equip.GunWeaponsConfig[i].damage;
            taps_comp[i].Min_Ammo = Equip.GunWeaponsConfig[i].reload;
            taps_comp[i].TrailNumber = i;
            taps_rb[i].detectCollisions = false;
            taps_go[i].SetActiveRecursively(false);
        }
        for (int i = 0; i < Beams.Length; i++)
        {
            beams_tr[i] = Beams[i].transform;
            beams_rb[i] = Beams[i].rigidbody;
            beams_col[i] = Beams[i].GetComponent<BoxCollider>();
            beams_comp[i] = Beams[i].GetComponent<TrailComp>();
            beams_comp[i].Damage = Equip.BeamWeaponsConfig[i].damage;
            beams_comp[i].Min_Ammo = Equip.BeamWeaponsConfig[i].reload;
            beams_comp[i].TrailNumber = i;
            beams_rb[i].detectCollisions = false;
            beams_go[i].SetActiveRecursively(false);
        }
        // Icons are cloned, hidden from the Hierarchy window and kept inactive; the prefab array
        // Traps3DIcons and the static clone array Traps3dIcons differ only by letter case.
        Traps3dIcons = new GameObject[Traps3DIcons.Length];
        for (int i = 0; i < Traps3DIcons.Length; i++)
        {
            Traps3dIcons[i] = (GameObject)Instantiate(Traps3DIcons[i]);
            Traps3dIcons[i].hideFlags = HideFlags.HideInHierarchy;
            Traps3dIcons[i].SetActiveRecursively(false);
        }
        // Returns without effect if WaveSpawner_SC.instance is not yet set.
        UpdateAmmo();
    }
    /// <summary>
    /// Scratch values shared by the handlers below, each of which writes them before reading; i is
    /// LateUpdate's loop index, and the handlers' own parameter i shadows it.
    /// </summary>
    int i;
    Vector2 v2;
    Vector3 v3;
    Vector3 p1;
    Vector3 p2;
    /// <summary>
    /// Last target counted by the combo methods; only an immediate repeat is ignored, so hits on A,
    /// B, A count three times.
    /// </summary>
    static MonoBehaviour lastTarget;

    /// <summary>
    /// Handles UI touches before weapons, so a touch that lands on a HUD element does not also fire
    /// or swing a weapon in that frame.
    /// </summary>
    void LateUpdate()
    {
        if (DrakkarTime.Pause || !Online || Report_SC.Open)
            return;

        if (DrakkarInput.GetTouch())
        {
            // Touches on the pause sprite are left to the pause button for the whole frame.
            if (DrakkarInput.IsInside(WaveSpawner_SC.instance.s_Pause, 1.7f))
            {
                return;
            }
            for (i = 0; i < WaveSpawner_SC.TrapsIconNumber; i++)
            {
                // TrapSlots holds 1-based indices into Equip.Tools, and values of 0 or less are
                // skipped as empty; a trap can be picked up only while it has ammo.
                if (Equip.TrapSlots[i] > 0)
                    if (Equip.Tools[Equip.TrapSlots[i] - 1].ammo > 0)
                    {
                        // When the on-screen trap limit is reached, droppable traps are skipped,
                        // but other traps can still be picked.
                        if (WaveSpawner_SC.AliveTraps.Count >= WaveSpawner_SC.Max_Traps_On_Screen && WaveSpawner_SC.instance.IsDroppableTrap(Equip.TrapSlots[i]))
                            continue;
                        // Dragging starts only on a touch-down frame with no game effect running.
                        // It disables every trap slot sprite and hands the drag to WaveSpawner_SC,
                        // and the return keeps the weapon from acting this frame.
                        if (WaveSpawner_SC.CurrentFX == GAMEFX.NONE && DrakkarInput.GetTouchDown() && DrakkarInput.IsInside(WaveSpawner_SC.instance.s_TrapSlots[i], 1.5f))
                        {
                            foreach (Drakkar.Sprite b in WaveSpawner_SC.instance.s_TrapSlots)
                            {
                                b.SetEnable(false);
                            }

                            WaveSpawner_SC.DraggingTraps = true;
                            WaveSpawner_SC.instance.HandleWeaponsIcons();
                            WaveSpawner_SC.DraggedSlot = i;

                            WaveSpawner_SC.instance.SpawnDraggableTrap();
                            WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Button, 1);

                            return;
                        }
                    }
            }
            // Weapon buttons 0, 1 and 2 select SWIPE, TAPHOLD and DOUBLE, reading
            // Equip.WeaponSlots 0, 2 and 3. A touch inside a button returns even when it is not a
            // touch-down, so holding a finger on a button never fires the weapon.
            for (i = 0; i < 3; i++)
            {
                if (DrakkarInput.IsInside(WaveSpawner_SC.instance.s_WeaponSlots[i]))
                {
                    if (DrakkarInput.GetTouchDown())
                    {
                        WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Button, 1);
                        switch (i)
                        {
                            case 0:
                                Equip.WeaponType = Touch_Type.SWIPE;
                                WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[0];
                                break;
                            case 1:
                                Equip.WeaponType = Touch_Type.TAPHOLD;
                                WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[2];
                                break;
                            case 2:
                                Equip.WeaponType = Touch_Type.DOUBLE;
                                WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[3];
                                break;
                        }
                        // Switch sequence: every weapon off, then the new icon (which also writes
                        // newWeaponIndex into Equip.WeaponSlots), then the counters.
                        WaveSpawner_SC.instance.newTouchType = Equip.WeaponType;
                        WeaponsOff();
                        ChangeWeaponIcon();
                        UpdateAmmo();
                    }

                    return;
                }
            }
        }

        // Report_SC.Open was already excluded at the top, so only trap dragging blocks this
        // dispatch; TAP and TAPHOLD both fire the gun in slot 2.
        if (WaveSpawner_SC.DraggingTraps == false && Report_SC.Open == false)
        {
            switch (Equip.WeaponType)
            {
                case Touch_Type.SWIPE:
                    HandleTrail(Equip.WeaponSlots[0]);
                    // Only swipes close combos here; the tap handlers reset Damaged themselves.
                    CheckCutCombo();
                    break;
                case Touch_Type.TAP:
                    HandleTap(Equip.WeaponSlots[2]);
                    break;
                case Touch_Type.TAPHOLD:
                    HandleTapHold(Equip.WeaponSlots[2]);
                    break;
                case Touch_Type.DOUBLE:
                    Handle_DoubleTouch(Equip.WeaponSlots[3]);
                    break;
            }
        }

        // The ortho camera's local z is pinned every frame while its x and y are kept.
        orthoCameraTransform.localPosition = new Vector3(orthoCameraTransform.localPosition.x, orthoCameraTransform.localPosition.y, -0.5961771f);

        // Reactivated every frame, so the selected weapon's icon stays visible whatever else
        // turned it off.
        if (CurrentlySelectedWeapon)
            CurrentlySelectedWeapon.SetActiveRecursively(true);
    }

    /// <summary>
    /// Maps a touch type to its component array: TAP and TAPHOLD share the gun array, and DOUBLE or
    /// any other value gets the beam array.
    /// </summary>
    public static TrailComp[] Get_comp(Touch_Type type)
    {
        switch (type)
        {
            case Touch_Type.SWIPE:
                return trails_comp;

            case Touch_Type.TAP:
            case Touch_Type.TAPHOLD:
                return taps_comp;

            default:
                return beams_comp;
        }
    }

    /// <summary>
    /// Orthographic camera found by name in Start; the handlers convert screen positions through
    /// it.
    /// </summary>
    internal Camera orthoCamera;
    Transform orthoCameraTransform;

    /// <summary>
    /// Refreshes the HUD ammo texts. The central counter shows the active gun or beam and is hidden
    /// for swipes, and slot buttons 1 and 2 show gun and beam ammo. Values are floored and clamped
    /// to 0..10000, so 37.8 shows as 37 and -2.5 as 0.
    /// </summary>
    public void UpdateAmmo()
    {
        if (!WaveSpawner_SC.instance)
            return;

        switch (Equip.WeaponType)
        {
            case Touch_Type.SWIPE:
                WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
                string v;
                // An empty slot holds -1 and is never used as an index.
                if (Equip.WeaponSlots[2] != -1)
                {
                    v = Mathf.Clamp(Mathf.FloorToInt(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo), 0, 10000).ToString();
                    WaveSpawner_SC.instance.s_WeaponSlots[1].SetText(v);
                }
                if (Equip.WeaponSlots[3] != -1)
                {
                    v = Mathf.Clamp(Mathf.FloorToInt(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo), 0, 10000).ToString();
                    WaveSpawner_SC.instance.s_WeaponSlots[2].SetText(v);
                }
                break;

            case Touch_Type.TAP:
            case Touch_Type.TAPHOLD:
                // The active type's slot is read without a -1 check, so it must hold a valid index
                // whenever this type is selected.
                WaveSpawner_SC.instance.s_Ammo.SetEnable(true);
                v = Mathf.Clamp(Mathf.FloorToInt(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo), 0, 10000).ToString();
                WaveSpawner_SC.instance.s_Ammo.SetText(v);
                WaveSpawner_SC.instance.s_WeaponSlots[1].SetText(v);
                if (Equip.WeaponSlots[3] != -1)
                {
                    v = Mathf.Clamp(Mathf.FloorToInt(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo), 0, 10000).ToString();
                    WaveSpawner_SC.instance.s_WeaponSlots[2].SetText(v);
                }
                break;

            case Touch_Type.DOUBLE:
                WaveSpawner_SC.instance.s_Ammo.SetEnable(true);
                v = Mathf.Clamp(Mathf.FloorToInt(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo), 0, 10000).ToString();
                WaveSpawner_SC.instance.s_Ammo.SetText(v);
                WaveSpawner_SC.instance.s_WeaponSlots[2].SetText(v);
                if (Equip.WeaponSlots[2] != -1)
                {
                    v = Mathf.Clamp(Mathf.FloorToInt(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo), 0, 10000).ToString();
                    WaveSpawner_SC.instance.s_WeaponSlots[1].SetText(v);
                }

                break;
        }
        WaveSpawner_SC.instance.HandleWeaponsIcons();
        // Overrides the enables above so the counter stays hidden while the report is open.
        if (Report_SC.Open)
            WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
    }

    /// <summary>
    /// On an empty active gun or beam, clamps ammo to 0, shows the no-ammo notice and sound, lets
    /// the optional auto-choice and AutoWeapons pick a replacement, then runs the switch sequence;
    /// otherwise it only refreshes the counters.
    /// </summary>
    void CheckAmmo()
    {
        switch (Equip.WeaponType)
        {
            case Touch_Type.TAP:
            case Touch_Type.TAPHOLD:
                if (Equip.GunWeapons[Equip.WeaponSlots[2]].ammo <= 0)
                {
                    Debug.Log("CheckAmmo GUN");
                    Equip.GunWeapons[Equip.WeaponSlots[2]].ammo = 0;
                    WaveSpawner_SC.instance.s_WeaponSlots[1].SetText("0");
                    WaveSpawner_SC.instance.s_NoAmmo.SetEnable(true);
                    WaveSpawner_SC.instance.noAmmoNoticeTime = 0;
                    WaveSpawner_SC.instance.Audio.AddSound(OutOfAmmoSound, 1);
                    if (Equip.AutoWeaponsChoice)
                        WaveSpawner_SC.instance.AutoWeaponChoice();
                    if (Equip.AutoWeapons)
                        AutoWeapons();
                    WeaponsOff();
                    ChangeWeaponIcon();
                    UpdateAmmo();
                    return;
                }
                break;
            case Touch_Type.DOUBLE:
                // The beam path triggers only on a touch-down frame; Handle_DoubleTouch calls this
                // every held frame, so the notice and sound come once per press rather than once
                // per frame.
                if (DrakkarInput.GetTouchDown() && Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo <= 0)
                {
                    Debug.Log("CheckAmmo BEAM");
                    Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo = 0;
                    WaveSpawner_SC.instance.s_WeaponSlots[2].SetText("0");
                    WaveSpawner_SC.instance.s_NoAmmo.SetEnable(true);
                    WaveSpawner_SC.instance.noAmmoNoticeTime = 0;
                    WaveSpawner_SC.instance.Audio.AddSound(OutOfAmmoSound, 1);
                    if (Equip.AutoWeaponsChoice)
                        WaveSpawner_SC.instance.AutoWeaponChoice();
                    if (Equip.AutoWeapons)
                        AutoWeapons();
                    WeaponsOff();
                    ChangeWeaponIcon();
                    UpdateAmmo();
                    return;
                }
                break;
        }

        UpdateAmmo();
    }
    /// <summary>
    /// Falls back after an empty weapon. From DOUBLE it goes to the gun if slot 2 is filled and
    /// loaded, otherwise to the swipe. From TAPHOLD it goes to the beam under the same test,
    /// otherwise to the swipe. Other types keep their type but still run the switch sequence.
    /// </summary>
    public void AutoWeapons()
    {

        switch (Equip.WeaponType)
        {
            case Touch_Type.DOUBLE:
                if (Equip.WeaponSlots[2] != -1 && Equip.GunWeapons[Equip.WeaponSlots[2]].ammo > 0)
                {
                    Equip.WeaponType = Touch_Type.TAPHOLD;
                    WaveSpawner_SC.instance.newTouchType = Equip.WeaponType;
                    WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[2];
                }
                else
                {
                    Equip.WeaponType = Touch_Type.SWIPE;
                    WaveSpawner_SC.instance.newTouchType = Equip.WeaponType;
                    WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[0];
                }
                break;
            case Touch_Type.TAPHOLD:
                if (Equip.WeaponSlots[3] != -1 && Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo > 0)
                {
                    Equip.WeaponType = Touch_Type.DOUBLE;
                    WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[3];
                }
                else
                {
                    Equip.WeaponType = Touch_Type.SWIPE;
                    WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[0];
                }
                break;
        }
        WeaponsOff();
        ChangeWeaponIcon();
        UpdateAmmo();
        // Set after the switch so every branch, including the TAPHOLD ones that skip it above,
        // leaves newTouchType equal to Equip.WeaponType.
        WaveSpawner_SC.instance.newTouchType = Equip.WeaponType;
    }
    /// <summary>
    /// draggingBeam mirrors whether a finger is down; beamBlink alternates each held frame to
    /// switch beam collisions on and off.
    /// </summary>
    bool draggingBeam;
    bool beamBlink;
    /// <summary>
    /// Stretches the beam between two fingers, or collapses it to a point under one finger, and
    /// drains beam ammo by its length.
    /// </summary>
    void Handle_DoubleTouch(int i)
    {
        // With one finger both ends share the same point, so the beam has zero length.
        if (DrakkarInput.GetTouchNum() == 1)
        {
            v2 = DrakkarInput.GetPositionRaw(0);
            v3.x = v2.x;
            v3.y = v2.y;
            v3.z = 10;
            // Touches are projected at depth 10 and then moved onto the z = 3 plane that the tap
            // and trail handlers also use.
            p1 = orthoCamera.ScreenToWorldPoint(v3);
            p1.z = 3;

            p2 = p1;
        }
        else
        {
            v2 = DrakkarInput.GetPositionRaw(0);
            v3.x = v2.x;
            v3.y = v2.y;
            v3.z = 10;
            p1 = orthoCamera.ScreenToWorldPoint(v3);
            p1.z = 3;

            v2 = DrakkarInput.GetPositionRaw(1);
            v3.x = v2.x;
            v3.y = v2.y;
            v3.z = 10;
            p2 = orthoCamera.ScreenToWorldPoint(v3);
            p2.z = 3;
        }



        draggingBeam = DrakkarInput.GetTouchNum() >= 1;
        if (draggingBeam)
        {
            if (Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo <= 0)
            {
                Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo = 0;
                draggingBeam = false;
                CheckAmmo();
                beams_go[i].SetActiveRecursively(false);
                return;
            }

            beams_go[i].SetActiveRecursively(true);
            // Collisions follow the previous beamBlink value, so they are on every other held
            // frame, starting with the first frame of a press.
            beams_rb[i].detectCollisions = beamBlink;
            beams_tr[i].position = p1;
            beams_comp[i].Point2.position = p2;
            v2.x = beams_tr[i].position.x - beams_comp[i].Point2.position.x;
            v2.y = beams_tr[i].position.y - beams_comp[i].Point2.position.y;
            v3 = beams_col[i].size;
            v3.x = v2.magnitude;
            // The drain per frame is the beam length clamped to 0.5..3, times frame time, times
            // 30. Example: a 2-unit beam over 0.02 s costs 1.2 ammo, and a one-finger beam still
            // costs 0.3.
            Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo -= Mathf.Clamp(v3.x, 0.5f, 3) * DrakkarTime.DeltaTime() * 30f;
            CheckAmmo();
            // The box spans the length along local x, centred at minus half the length, so it
            // reaches from p1 back to p2 once the rotation below points local +x from p2 toward
            // p1.
            beams_col[i].size = v3;
            v3 = beams_col[i].center;
            v3.x = -beams_col[i].size.x * 0.5f;
            beams_col[i].center = v3;
            v2.Normalize();
            beams_tr[i].rotation = Quaternion.Euler(0, 0, Mathf.Atan2(v2.y, v2.x) * Mathf.Rad2Deg);
            beamBlink = !beamBlink;
        }
        else
        {
            if (beams_go[i])
            {
                beams_go[i].SetActiveRecursively(false);
                beams_rb[i].detectCollisions = false;
            }
            // Reset so the first held frame of the next press detects collisions.
            beamBlink = true;
        }
    }



    /// <summary>
    /// Fires single shots. Each touch-down places the gun's hit object at the touch point with
    /// collisions on, and the next call turns them off again at its start, so a shot collides for
    /// one frame only.
    /// </summary>
    void HandleTap(int i)
    {
        // Tap hits never build combos because the counters are cleared each frame.
        Damaged = 0;
        BonusTaken = 0;

        taps_rb[i].detectCollisions = false;

        if (DrakkarInput.GetTouchDown(0))
        {
            v2 = DrakkarInput.GetPositionRaw(0);
            v3.x = v2.x;
            v3.y = v2.y;
            v3.z = 10;
            v3 = orthoCamera.ScreenToWorldPoint(v3);
            v3.z = 3;
            RaycastHit rh;

            // The headshot test casts 30 units along -z from the shot point against layer 12 only,
            // and the collider it hits must carry a HeadShot component.
            if (taps_comp[i].CanHeadShot && Physics.Raycast(v3, -Vector3.forward, out rh, 30, (1 << 12)))
            {
                rh.collider.GetComponent<HeadShot>().Munny.headShotted = true;
            }

            taps_tr[i].position = v3;

            taps_go[i].SetActiveRecursively(true);

            taps_rb[i].detectCollisions = true;

            // Spawns the gun's Stamp effect where the shot landed, then spends one ammo and checks
            // for empty.
            D_MainSpawner.instance.Spawn(taps_comp[i].Stamp, taps_tr[i].position, Quaternion.identity);

            Equip.GunWeapons[Equip.WeaponSlots[2]].ammo--;

            CheckAmmo();
        }
    }



    /// <summary>
    /// Automatic fire while held, one shot per RepeatTimer seconds.
    /// </summary>
    void HandleTapHold(int i)
    {
        // Hits counted into Damaged since the previous frame become a combo only when Damaged
        // exceeds 1, and either way the counters restart each frame.
        if (Damaged > 1)
        {
            GenerateCombo();
        }
        Damaged = 0;
        BonusTaken = 0;

        // With no ammo nothing fires, and the notice, sound and ammo check run only on a
        // touch-down, not on every held frame.
        if (Equip.GunWeapons[Equip.WeaponSlots[2]].ammo <= 0)
        {
            Equip.GunWeapons[Equip.WeaponSlots[2]].ammo = 0;

            if (DrakkarInput.GetTouchDown(0))
            {
                WaveSpawner_SC.instance.s_NoAmmo.SetEnable(true);
                WaveSpawner_SC.instance.noAmmoNoticeTime = 0;
                WaveSpawner_SC.instance.Audio.AddSound(OutOfAmmoSound, 1);
                CheckAmmo();
            }
            return;
        }

        // The large start value makes the first shot fire on the touch-down frame whatever
        // RepeatTimer is. Example with RepeatTimer 0.1: a shot at the press, then about one every
        // 0.1 s while held.
        if (DrakkarInput.GetTouchDown(0))
            repeatTimer = 1000f;

        if (DrakkarInput.GetTouch(0))
        {
            if (repeatTimer >= taps_comp[i].RepeatTimer)
            {
                repeatTimer = 0;

                v2 = DrakkarInput.GetPositionRaw(0);
                v3.x = v2.x;
                v3.y = v2.y;
                v3.z = 10;
                v3 = orthoCamera.ScreenToWorldPoint(v3);
                v3.z = 3;
                RaycastHit rh;

                if (taps_comp[i].CanHeadShot && Physics.Raycast(v3, -Vector3.forward, out rh, 30, (1 << 12)))
                {
                    rh.collider.GetComponent<HeadShot>().Munny.headShotted = true;
                }

                taps_tr[i].position = v3;

                taps_go[i].SetActiveRecursively(true);

                taps_rb[i].detectCollisions = true;

                // Collisions stay on for 0.03 s, and CollisionDelay then turns them off.
                Tweener.DelayCall(this, CollisionDelay, 0.03f);

                WaveSpawner_SC.instance.Audio.PlayRandomSound(taps_comp[i].HitSound);
                D_MainSpawner.instance.Spawn(taps_comp[i].Stamp, taps_tr[i].position, Quaternion.identity);

                Equip.GunWeapons[Equip.WeaponSlots[2]].ammo--;

                CheckAmmo();
            }

        }
        // Advances by Time.deltaTime, not DrakkarTime, on every frame the gun has ammo, held or
        // not.
        repeatTimer += Time.deltaTime;
    }

    /// <summary>
    /// Turns off collisions on the gun currently in slot 2, which is the one that fired unless the
    /// slot changed within the delay.
    /// </summary>
    void CollisionDelay(float t)
    {
        taps_rb[Equip.WeaponSlots[2]].detectCollisions = false;
    }

    /// <summary>
    /// Seconds since the last tap-hold shot.
    /// </summary>
    float repeatTimer;
    /// <summary>
    /// Moves the swipe collider with the finger and stretches it over the distance covered since
    /// the previous frame.
    /// </summary>
    void HandleTrail(int i)
    {
        if (DrakkarInput.GetTouch())
        {
            v2 = DrakkarInput.GetPositionRaw(0);
            v3.x = v2.x;
            v3.y = v2.y;
            v3.z = 1;
            trails_tr[i].position = orthoCamera.ScreenToWorldPoint(v3);

            // Collisions are off only on the first touched frame, so the previous position is
            // reset there and the swipe does not stretch back to where the last one ended.
            if (!trails_rb[i].detectCollisions)
                trails_opos[i] = trails_tr[i].position;

            trails_go[i].SetActiveRecursively(true);
            trails_rb[i].detectCollisions = true;
            v2.x = trails_tr[i].position.x - trails_opos[i].x;
            v2.y = trails_tr[i].position.y - trails_opos[i].y;
            trails_tr[i].position = new Vector3(trails_tr[i].position.x, trails_tr[i].position.y, 3);
            v2.Normalize();
            deltas[i] = v2;
            // Rotates local +x along the movement direction; with no movement the normalized delta
            // is zero and the angle is 0.
            trails_tr[i].rotation = Quaternion.Euler(0, 0, Mathf.Atan2(deltas[i].y, deltas[i].x) * Mathf.Rad2Deg);
            v3 = trails_col[i].size;
            v3.z = 20;
            // The box length is the frame's travel with a floor of 0.15, and its centre sits at
            // minus half the length, so it covers the path from the previous position to the
            // finger. Example: 0.6 units of travel gives size.x 0.6 and center.x -0.3.
            v3.x = Mathf.Max((trails_tr[i].position - trails_opos[i]).magnitude, 0.15f);
            trails_col[i].size = v3;
            v3 = trails_col[i].center;
            v3.x = -trails_col[i].size.x * 0.5f;
            trails_col[i].center = v3;
        }
        else
        {
            // Lifting the finger zeroes the window start, so the CheckCutCombo call that follows
            // sees an expired window and awards any pending combo once the game has run longer
            // than ComboTime.
            trails_comp[i].time = 0;
            trails_rb[i].detectCollisions = false;
            deltas[i] = Vector2.zero;

            if (trails_trend[i].bounds.center.z != 1)
            {
                trails_go[i].SetActiveRecursively(false);
            }
        }

        // Stored after the z change, so next frame's length is measured from this frame's z = 3
        // position.
        trails_opos[i] = trails_tr[i].position;
    }

    /// <summary>
    /// Wraps a trail's ComboCount to 0 once it goes above 2; for example 3 becomes 0.
    /// </summary>
    void HandleCombos(int trail)
    {
        if (ComboCount[trail] > 2)
            ComboCount[trail] = 0;
    }

    /// <summary>
    /// Deactivates only the active type's object, unlike WeaponsOff.
    /// </summary>
    public void RemoveOldWeapon()
    {
        switch (Equip.WeaponType)
        {
            case Touch_Type.SWIPE:
                trails_go[Equip.WeaponSlots[0]].SetActiveRecursively(false);
                break;
            case Touch_Type.TAP:
            case Touch_Type.TAPHOLD:
                taps_go[Equip.WeaponSlots[2]].SetActiveRecursively(false);
                break;
            case Touch_Type.DOUBLE:
                beams_go[Equip.WeaponSlots[3]].SetActiveRecursively(false);
                break;
        }
    }
    /// <summary>
    /// CurrentlySelectedWeapon is reactivated by LateUpdate every frame, and currentWeaponIcon is
    /// the model shown under WeaponIconPoint.
    /// </summary>
    internal GameObject CurrentlySelectedWeapon;
    GameObject currentWeaponIcon;
    /// <summary>
    /// Shows the selected weapon's Model under WeaponIconPoint. If that weapon has no Model,
    /// currentWeaponIcon keeps the previous model and shows it again, so the first call needs a
    /// weapon with a Model.
    /// </summary>
    public void ChangeWeaponIcon()
    {
        if (currentWeaponIcon)
            currentWeaponIcon.SetActiveRecursively(false);

        switch (Equip.WeaponType)
        {
            case Touch_Type.SWIPE:
                if (trails_comp[Equip.WeaponSlots[0]].Model)
                {
                    currentWeaponIcon = trails_comp[Equip.WeaponSlots[0]].Model;
                }
                WaveSpawner_SC.instance.s_Ammo.SetEnable(false);

                break;
            case Touch_Type.TAP:
            case Touch_Type.TAPHOLD:
                if (taps_comp[Equip.WeaponSlots[2]].Model)
                {
                    currentWeaponIcon = taps_comp[Equip.WeaponSlots[2]].Model;
                }
                WaveSpawner_SC.instance.s_Ammo.SetEnable(true);
                break;
            case Touch_Type.DOUBLE:
                if (beams_comp[Equip.WeaponSlots[3]].Model)
                {
                    currentWeaponIcon = beams_comp[Equip.WeaponSlots[3]].Model;
                }
                WaveSpawner_SC.instance.s_Ammo.SetEnable(true);

                break;
        }

        // Spawns the named effect at the weapon target spot only when both singletons exist.
        if (D_MainSpawner.instance && WaveSpawner_SC.instance)
            D_MainSpawner.instance.Spawn("Bonus_Stelline", WaveSpawner_SC.instance.WeaponTargetSpot);

        currentWeaponIcon.transform.parent = WeaponIconPoint;
        CurrentlySelectedWeapon = currentWeaponIcon;

        currentWeaponIcon.SetActiveRecursively(true);
        currentWeaponIcon.transform.localPosition = Vector3.zero;
        currentWeaponIcon.transform.localRotation = Quaternion.identity;
        UpdateAmmo();
        // Writes the chosen weapon into the slot whose index is the integer value of
        // Equip.WeaponType; the icon and counters above were drawn from that slot's value before
        // this write.
        Equip.WeaponSlots[(int)Equip.WeaponType] = WaveSpawner_SC.instance.newWeaponIndex;

        if (Report_SC.Open)
            WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
    }

    /// <summary>
    /// Deactivates every trail, tap and beam object, and the caller then shows the chosen one
    /// through ChangeWeaponIcon.
    /// </summary>
    public static void WeaponsOff()
    {
        foreach (var tr in trails_go)
        {
            tr.SetActiveRecursively(false);
        }
        foreach (var tr in taps_go)
        {
            tr.SetActiveRecursively(false);
        }
        foreach (var tr in beams_go)
        {
            tr.SetActiveRecursively(false);
        }
    }
}
