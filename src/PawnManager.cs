/*
 * Keeps the scene's pawn registry and enemy object pool, and spawns and tracks pawns for one
 * round. Awake picks the round's RoundInfo. Update then spreads setup over several frames: it
 * creates the player and ally objects on frame 2, then pools one enemy-list entry per frame until
 * every entry is pooled, at which point it parks the allies and raises PawnsInstantiated. During
 * play SpawnEnemy reuses inactive pooled objects and registers them, while the PawnDead event
 * unregisters pawns through OnPawnDead, and the restart and scene-change events reset or destroy
 * what was created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PawnManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by GetInstance; each new PawnManager's Awake overwrites it.
    /// </summary>
    private static PawnManager instance;
    public int defaultLevel = 1;
    public bool disableMirrorEffect;
    public bool playSurvivalMode;
    public CharacterName defaultPawn = CharacterName.mick;
    private PawnPlayer.TurtleName mainTurtle;

    /// <summary>
    /// Every registered pawn (player, allies and spawned enemies); entries leave through
    /// OnPawnDead, UnspawnPlayerAllies and OnGameRestart.
    /// </summary>
    public List<Pawn> pawns { get; set; }

    /// <summary>
    /// InitPlayer adds the player pawn first, so GetPlayerPawn reads it at index 0 whenever the
    /// list holds anything.
    /// </summary>
    public List<Pawn> allyPawns { get; set; }

    public List<Pawn> enemyPawns { get; set; }

    /// <summary>
    /// Counts enemies activated by SpawnEnemy since Init or the last restart; nothing in this class
    /// decrements it.
    /// </summary>
    public int spawnedEnemyCount { get; set; }

    /// <summary>
    /// Keyed by the enemy type string, which is also the prefab name under Pawns/Enemies/; each
    /// list holds created objects, active or parked inactive for reuse by SpawnEnemy.
    /// </summary>
    public Dictionary<string, List<GameObject>> enemyPool { get; set; }

    public GameObject playerPawnGameObject { get; set; }

    public List<GameObject> playerAllyGameObjectList { get; set; }

    /// <summary>
    /// Zero-based index into the round lists, so round 1 is index 0.
    /// </summary>
    public int currentRound { get; set; }

    public RoundInfo currentRoundInfo { get; set; }

    public bool roundHasBoss { get; set; }

    public List<string> meshAnimEvents { get; set; }

    private bool initialized { get; set; }

    /// <summary>
    /// Set once IntanciateEnemies reports that all entries are pooled; from then on Update does
    /// nothing.
    /// </summary>
    public bool initializedDone { get; set; }

    public int frameCount { get; set; }

    /// <summary>
    /// One-based position, counted across all waves' entries in order, of the next enemy entry
    /// IntanciateEnemies will pool.
    /// </summary>
    private int instanciatePawnCurrentStep { get; set; }

    /// <summary>
    /// Set to -1 here and to one more than the main turtle's enum value in InstanciatePlayer.
    /// </summary>
    public int teamComboIndex { get; set; }

    public string[] prefabAllies { get; set; }

    public enum CharacterName
    {
        mick,
        leo,
        don,
        raph
    }

    /// <summary>
    /// State reset and round selection happen here because SceneLoaderManager's Awake reads
    /// currentRoundInfo and defaultPawn through GetInstance right after instantiating its managers
    /// prefab.
    /// </summary>
    private void Awake()
    {
        PawnManager.instance = this;
        this.initialized = false;
        this.initializedDone = false;
        this.frameCount = 0;
        this.instanciatePawnCurrentStep = 1;
        this.roundHasBoss = false;
        this.teamComboIndex = -1;
        this.pawns = new List<Pawn>();
        this.allyPawns = new List<Pawn>();
        this.enemyPawns = new List<Pawn>();
        this.meshAnimEvents = new List<string>();
        this.enemyPool = new Dictionary<string, List<GameObject>>();
        TeamComboManager teamComboManager = TeamComboManager.GetInstance();
        // SceneLoaderManager writes this flag before instantiating the managers, so it is already
        // set when this runs; when on, the default pawn is forced to the first enum value.
        if (teamComboManager.triggerTeamComboOnStart)
        {
            this.defaultPawn = PawnManager.CharacterName.mick;
        }
        this.InitCurrentRound();
        GameEventManager.OnPawnDead += new GameEventManager.PawnEvent(this.OnPawnDead);
        GameEventManager.OnGameRestart += new GameEventManager.GameEvent(this.OnGameRestart);
        GameEventManager.OnChangeScene += new GameEventManager.GameEvent(this.OnChangeScene);
        GameEventManager.OnUseBooster += new GameEventManager.BoosterTypeEvent(this.OnUseBooster);
    }

    /// <summary>
    /// Removal with new delegate instances works because delegates compare by target and method, so
    /// the static events stop calling into a destroyed manager.
    /// </summary>
    protected virtual void OnDestroy()
    {
        GameEventManager.OnPawnDead -= new GameEventManager.PawnEvent(this.OnPawnDead);
        GameEventManager.OnGameRestart -= new GameEventManager.GameEvent(this.OnGameRestart);
        GameEventManager.OnChangeScene -= new GameEventManager.GameEvent(this.OnChangeScene);
        GameEventManager.OnUseBooster -= new GameEventManager.BoosterTypeEvent(this.OnUseBooster);
    }

    /// <summary>
    /// Resolves which RoundInfo the scene plays. The level is clamped to at least 1 and made
    /// zero-based, e.g. defaultLevel 0 becomes 1 and currentRound 0. Endless setup overrides this
    /// with floor N giving index N-1. Otherwise a menu game's round and mode take over, with the
    /// survival flag as fallback, and the mode picks which list is indexed.
    /// </summary>
    private void InitCurrentRound()
    {
        this.defaultLevel = Mathf.Max(1, this.defaultLevel);
        this.currentRound = this.defaultLevel - 1;
        if (Tweakables.useEndlessFloorSetup)
        {
            this.currentRound = Tweakables.endlessFloorNumber - 1;
            this.currentRoundInfo = GameParameters.GetInstance().GetRoundInfoForEndlessMode(Tweakables.endlessFloorNumber);
        }
        else
        {
            MenuGame.EMenuGameMode eMenuGameMode = MenuGame.EMenuGameMode.Story;
            MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
            if (currentMenuGame != null)
            {
                // Menu round 3 selects index 2 of whichever list the mode picks below.
                this.currentRound = currentMenuGame.round - 1;
                eMenuGameMode = currentMenuGame.mode;
            }
            else if (this.playSurvivalMode)
            {
                eMenuGameMode = MenuGame.EMenuGameMode.Survival;
            }
            else
            {
                eMenuGameMode = MenuGame.EMenuGameMode.Story;
            }
            // Tuto uses its own list; any other mode, Story included, falls through to roundLists.
            if (eMenuGameMode == MenuGame.EMenuGameMode.Survival)
            {
                this.currentRoundInfo = GameParameters.GetInstance().roundListsSurvival[this.currentRound];
                Debug.Log("Using SURVIVAL mode");
            }
            else if (eMenuGameMode == MenuGame.EMenuGameMode.Tuto)
            {
                this.currentRoundInfo = GameParameters.GetInstance().tutoRoundLists[this.currentRound];
            }
            else
            {
                this.currentRoundInfo = GameParameters.GetInstance().roundLists[this.currentRound];
            }
        }
    }

    /// <summary>
    /// Called from Update on frame 2 only.
    /// </summary>
    private void Init()
    {
        this.initialized = true;
        this.spawnedEnemyCount = 0;
        this.InstanciatePlayer();
    }

    /// <summary>
    /// A null or empty menu character falls back to defaultPawn's lowercase enum name. Its first
    /// letter is upper-cased to form the prefab path, e.g. mick becomes Pawns/Players/Mick.
    /// </summary>
    private void InstanciatePlayer()
    {
        string characterName = string.Empty;
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        if (currentMenuGame != null)
        {
            characterName = currentMenuGame.currentCharacter;
        }
        if (characterName == null || characterName.CompareTo(string.Empty) == 0)
        {
            characterName = this.defaultPawn.ToString();
        }
        this.mainTurtle = PawnPlayer.GetTurtleNameFromPawnName(characterName);
        // With an underlying enum value of 0 this gives 1, distinct from the -1 set in Awake.
        this.teamComboIndex = (int)(this.mainTurtle + 1);
        characterName = char.ToUpper(characterName[0]) + characterName.Substring(1);
        string prefabPath = "Pawns/Players/" + characterName;
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        this.playerPawnGameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabPath));
        this.playerPawnGameObject.transform.position = new Vector3(0f, 0f, Tweakables.pawnDefaultPositionZ);
        // InitPlayer must run before the ally loop below, since it is what fills prefabAllies.
        this.InitPlayer(this.playerPawnGameObject);
        if (this.playerAllyGameObjectList == null)
        {
            this.playerAllyGameObjectList = new List<GameObject>();
        }
        Skins.skinIndex = 1;
        Vector3 allySpawnPosition = new Vector3(0f, 0f, 10f);
        // Entry 0 of prefabAllies has no _Ally suffix, so it is the entry skipped when it names
        // the player's own prefab. Each ally gets allyIndex i + 1 and spawns with gravity off
        // until AlliesPostSetup.
        for (int i = 0; i <= Tweakables.allyPawns; i++)
        {
            if (!string.Equals(characterName, this.prefabAllies[i]))
            {
                string path = "Pawns/Players/" + this.prefabAllies[i];
                UnityEngine.Object allyPrefab = Resources.Load(path);
                // A resource that fails to load is skipped rather than instantiated.
                if (allyPrefab)
                {
                    GameObject item = (GameObject)UnityEngine.Object.Instantiate(allyPrefab);
                    item.transform.position = allySpawnPosition;
                    item.rigidbody.useGravity = false;
                    this.playerAllyGameObjectList.Add(item);
                    PawnPlayerController component = item.GetComponent<PawnPlayerController>();
                    if (component)
                    {
                        component.allyIndex = i + 1;
                    }
                }
            }
        }
        realtimeSinceStartup = Time.realtimeSinceStartup - realtimeSinceStartup;
    }

    /// <summary>
    /// Runs once all enemies are pooled: it restores gravity and hides the allies until
    /// SpawnPlayerAllies activates them.
    /// </summary>
    private void AlliesPostSetup()
    {
        for (int i = 0; i < this.playerAllyGameObjectList.Count; i++)
        {
            GameObject obj2 = this.playerAllyGameObjectList[i];
            obj2.rigidbody.useGravity = true;
            obj2.SetActive(false);
        }
    }

    /// <summary>
    /// Pools at most one entry per call. It numbers entries across all waves from 1, handles the
    /// one whose number equals instanciatePawnCurrentStep, then advances that step. It returns true
    /// only when no entry matches, meaning all are done; for waves of 2 and 1 entries, three calls
    /// handle steps 1, 2 and 3 and the fourth returns true.
    /// </summary>
    private bool IntanciateEnemies()
    {
        bool noEntryLeft = true;
        bool isFirstWave = true;
        bool handledOne = false;
        int step = 0;
        foreach (WaveInfo wave in this.currentRoundInfo.waveInfoList)
        {
            foreach (WaveEnemyInfo enemyInfo in wave.enemyInfoList)
            {
                step++;
                if (this.instanciatePawnCurrentStep == step)
                {
                    // The returned pawnName is non-empty only when new objects were created for
                    // this entry, so the checks below run only then.
                    string pawnType = this.InstanciatePawns(enemyInfo.count, enemyInfo.type, isFirstWave);
                    if (!string.IsNullOrEmpty(pawnType))
                    {
                        string deadFormType = (string)GameParameters.GetInstance().GetObjectForCharacter(pawnType, true, "transforms_when_dead");
                        if (!string.IsNullOrEmpty(deadFormType))
                        {
                            // One object of the dead form is pooled so DeactivatePawn can later
                            // spawn it from the pool.
                            this.InstanciatePawns(1, deadFormType, false);
                        }
                        // Once any pooled type is flagged as a boss, the flag stays true for the
                        // round.
                        if (!this.roundHasBoss)
                        {
                            this.roundHasBoss = (bool)GameParameters.GetInstance().GetObjectForCharacter(pawnType, true, "is_boss");
                        }
                    }
                    noEntryLeft = false;
                    this.instanciatePawnCurrentStep++;
                    handledOne = true;
                    break;
                }
            }
            if (handledOne)
            {
                break;
            }
            // Cleared after the first wave is scanned, so only the first wave's entries pass
            // isFirstWave as true.
            isFirstWave = false;
        }
        return noEntryLeft;
    }

    /// <summary>
    /// Tops up the pool for a type to countNeeded objects, creating only the shortfall, each parked
    /// inactive at (0,0,10). Returns the Pawn.pawnName of the first created object, or null when
    /// none were needed.
    /// </summary>
    private string InstanciatePawns(int countNeeded, string type, bool isFirstWave)
    {
        Vector3 vector = new Vector3(0f, 0f, 10f);
        string enemiesFolder = "Pawns/Enemies/";
        float realtimeSinceStartup;
        string firstCreatedPawnName = null;
        List<GameObject> list;
        int count = 0;
        if (this.enemyPool.TryGetValue(type, out list))
        {
            count = list.Count;
        }
        else
        {
            list = new List<GameObject>();
            this.enemyPool[type] = list;
        }
        // Outside the first wave, a type that is already pooled asks for one more object: with 3
        // pooled, a need of 2 becomes 3 and creates nothing, while a need of 4 becomes 5 and
        // creates 2.
        if ((!isFirstWave && (count > 0)) && (countNeeded > 0))
        {
            countNeeded++;
        }
        if (countNeeded > count)
        {
            int countToCreate = countNeeded - count;
            string path = enemiesFolder + type;
            for (int i = 0; i < countToCreate; i++)
            {
                realtimeSinceStartup = Time.realtimeSinceStartup;
                GameObject item = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
                item.transform.position = vector;
                realtimeSinceStartup = Time.realtimeSinceStartup - realtimeSinceStartup;
                list.Add(item);
                item.SetActive(false);
                if (string.IsNullOrEmpty(firstCreatedPawnName))
                {
                    Pawn component = item.GetComponent<Pawn>();
                    firstCreatedPawnName = component.pawnName;
                }
            }
        }
        return firstCreatedPawnName;
    }

    /// <summary>
    /// Frame 1 only counts, frame 2 runs Init, and each later frame pools one enemy entry, so the
    /// Instantiate calls are spread over several frames.
    /// </summary>
    private void Update()
    {
        if (!this.initializedDone)
        {
            this.frameCount++;
            if (this.frameCount == 2)
            {
                this.Init();
            }
            else if (!this.initializedDone && (this.frameCount > 2))
            {
                this.initializedDone = this.IntanciateEnemies();
                if (this.initializedDone)
                {
                    this.AlliesPostSetup();
                    // Raised once, after the allies are parked, when the whole pool exists.
                    GameEventManager.PawnsInstantiated();
                }
            }
        }
    }

    /// <summary>
    /// Destroys the player and every pooled enemy; pool keys remain, holding empty lists.
    /// </summary>
    public void OnChangeScene()
    {
        if (this.playerPawnGameObject)
        {
            UnityEngine.Object.Destroy(this.playerPawnGameObject);
            this.playerPawnGameObject = null;
        }
        foreach (KeyValuePair<string, List<GameObject>> pair in this.enemyPool)
        {
            List<GameObject> list = pair.Value;
            foreach (GameObject obj2 in list)
            {
                UnityEngine.Object.Destroy(obj2);
            }
            list.Clear();
        }
    }

    /// <summary>
    /// Resets for a replay without recreating objects: it clears the lists, deactivates pooled
    /// enemies, and moves the player back and re-registers it through InitPlayer, which also
    /// re-reads health from the menu game.
    /// </summary>
    public void OnGameRestart()
    {
        this.pawns.Clear();
        this.allyPawns.Clear();
        this.enemyPawns.Clear();
        this.spawnedEnemyCount = 0;
        foreach (KeyValuePair<string, List<GameObject>> pair in this.enemyPool)
        {
            List<GameObject> list = pair.Value;
            foreach (GameObject obj2 in list)
            {
                if (obj2.activeSelf)
                {
                    obj2.SetActive(false);
                }
            }
        }
        this.playerPawnGameObject.transform.position = new Vector3(0f, 0f, Tweakables.pawnDefaultPositionZ);
        this.InitPlayer(this.playerPawnGameObject);
    }

    /// <summary>
    /// Registers the pawn in pawns and allyPawns and rebuilds prefabAllies from the team combo's
    /// first four names; each name must be non-empty, as Substring(0, 1) throws otherwise.
    /// </summary>
    public void InitPlayer(GameObject playerGameObject)
    {
        Pawn component = playerGameObject.GetComponent<Pawn>();
        this.pawns.Add(component);
        this.allyPawns.Add(component);
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        if (currentMenuGame != null)
        {
            component.hp = currentMenuGame.currentHealth;
        }
        this.prefabAllies = new string[4];
        string[] turtlePowerPawnNames = TeamComboManager.GetInstance().turtlePowerPawnNames;
        // Upper-cases the first letter; entries 1 to 3 also get _Ally, e.g. abc becomes Abc_Ally.
        this.prefabAllies[0] = turtlePowerPawnNames[0].Substring(0, 1).ToUpper() + turtlePowerPawnNames[0].Substring(1, turtlePowerPawnNames[0].Length - 1);
        this.prefabAllies[1] = turtlePowerPawnNames[1].Substring(0, 1).ToUpper() + turtlePowerPawnNames[1].Substring(1, turtlePowerPawnNames[1].Length - 1) + "_Ally";
        this.prefabAllies[2] = turtlePowerPawnNames[2].Substring(0, 1).ToUpper() + turtlePowerPawnNames[2].Substring(1, turtlePowerPawnNames[2].Length - 1) + "_Ally";
        this.prefabAllies[3] = turtlePowerPawnNames[3].Substring(0, 1).ToUpper() + turtlePowerPawnNames[3].Substring(1, turtlePowerPawnNames[3].Length - 1) + "_Ally";
    }

    public static PawnManager GetInstance()
    {
        return PawnManager.instance;
    }

    /// <summary>
    /// Casts allyPawns[0], which InitPlayer filled with the player; returns null when the list is
    /// empty.
    /// </summary>
    public PawnPlayer GetPlayerPawn()
    {
        PawnPlayer pawn = null;
        if (this.allyPawns.Count > 0)
        {
            pawn = (PawnPlayer)this.allyPawns[0];
        }
        return pawn;
    }

    /// <summary>
    /// Tries up to ten random indices and stops at the first entry that passes Unity's object
    /// check. If all ten fail, the last pick is returned; null comes back only for an empty list.
    /// </summary>
    public Pawn GetRandomEnemyPawn()
    {
        Pawn pawn = null;
        if (this.enemyPawns.Count > 0)
        {
            for (int i = 0; i < 10; i++)
            {
                int index = UnityEngine.Random.Range(0, this.enemyPawns.Count);
                pawn = this.enemyPawns[index];
                if (pawn)
                {
                    break;
                }
            }
        }
        return pawn;
    }

    /// <summary>
    /// Only living enemies count. Squared distances are compared so no square root is needed, and
    /// the start value means an enemy at squared distance 999999 or more is never picked.
    /// </summary>
    public Pawn GetClosestEnemyPawn(Vector3 position)
    {
        Pawn pawn = null;
        float closestSqrDistance = 999999f;
        foreach (Pawn pawn2 in this.enemyPawns)
        {
            if (pawn2.hp > 0)
            {
                float sqrMagnitude = (pawn2.transform.position - position).sqrMagnitude;
                if (sqrMagnitude < closestSqrDistance)
                {
                    pawn = pawn2;
                    closestSqrDistance = sqrMagnitude;
                }
            }
        }
        return pawn;
    }

    /// <summary>
    /// Draws up to ten random enemies looking for one with a smaller x; if none turns up, the last
    /// draw is returned whatever its side.
    /// </summary>
    public Pawn GetRandomEnemyPawnLeft(Vector3 position)
    {
        Pawn randomEnemyPawn = null;
        for (int i = 0; i < 10; i++)
        {
            randomEnemyPawn = this.GetRandomEnemyPawn();
            if (randomEnemyPawn && (randomEnemyPawn.transform.position.x < position.x))
            {
                break;
            }
        }
        return randomEnemyPawn;
    }

    /// <summary>
    /// Same search as GetRandomEnemyPawnLeft, but requiring a larger x.
    /// </summary>
    public Pawn GetRandomEnemyPawnRight(Vector3 position)
    {
        Pawn randomEnemyPawn = null;
        for (int i = 0; i < 10; i++)
        {
            randomEnemyPawn = this.GetRandomEnemyPawn();
            if (randomEnemyPawn && (randomEnemyPawn.transform.position.x > position.x))
            {
                break;
            }
        }
        return randomEnemyPawn;
    }

    /// <summary>
    /// Picks the living enemy with the highest hpMax. The first of equal values wins, and the start
    /// value 0 means an hpMax of 0 or less never qualifies.
    /// </summary>
    public Pawn GetEnemyWithMaxHpMax()
    {
        Pawn pawn = null;
        int maxHpMax = 0;
        foreach (Pawn pawn2 in this.enemyPawns)
        {
            if (pawn2.hp > 0)
            {
                int hpMax = pawn2.hpMax;
                if (hpMax > maxHpMax)
                {
                    pawn = pawn2;
                    maxHpMax = hpMax;
                }
            }
        }
        return pawn;
    }

    /// <summary>
    /// Removes the pawn from all three lists; Remove does nothing on a list that lacks it.
    /// </summary>
    public void OnPawnDead(Pawn pawn)
    {
        this.pawns.Remove(pawn);
        this.allyPawns.Remove(pawn);
        this.enemyPawns.Remove(pawn);
    }

    public void SpawnEnemy(string pawnType, int level, Vector3 spawnPos)
    {
        this.SpawnEnemy(pawnType, level, spawnPos, false);
    }

    /// <summary>
    /// Takes the first inactive pooled object of the type; an unknown type, or a pool whose objects
    /// are all active, spawns nothing. floorLevel true puts it at y 0, otherwise at
    /// Tweakables.enemySpawnHeight.
    /// </summary>
    public void SpawnEnemy(string pawnType, int level, Vector3 spawnPos, bool floorLevel)
    {
        List<GameObject> list;
        if (this.enemyPool.TryGetValue(pawnType, out list))
        {
            foreach (GameObject pooledEnemy in list)
            {
                if (!pooledEnemy.activeSelf)
                {
                    Vector3 vector;
                    if (floorLevel)
                    {
                        vector = new Vector3(spawnPos.x, 0f, spawnPos.z);
                    }
                    else
                    {
                        vector = new Vector3(spawnPos.x, Tweakables.enemySpawnHeight, spawnPos.z);
                    }
                    pooledEnemy.SetActive(true);
                    pooledEnemy.transform.position = vector;
                    SkinnedMeshRenderer componentInChildren = pooledEnemy.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (componentInChildren)
                    {
                        componentInChildren.enabled = true;
                    }
                    Pawn component = pooledEnemy.GetComponent<Pawn>();
                    component.SetBaseLevel(level);
                    this.pawns.Add(component);
                    this.enemyPawns.Add(component);
                    this.spawnedEnemyCount++;
                    // Pooled objects are reused, so OnGameRestart is sent to the object's
                    // components before GameEventManager announces the spawn.
                    pooledEnemy.SendMessage("OnGameRestart");
                    GameEventManager.SpawnEnemy(component);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Activates and registers the first allyCount allies in list order. The count is checked after
    /// incrementing, so allyCount 0 or less activates all of them. Each is placed at z = -3 + (n +
    /// 1), giving -2, -1 and 0 for the first three.
    /// </summary>
    public void SpawnPlayerAllies(int allyCount)
    {
        int num = 0;
        foreach (GameObject obj2 in this.playerAllyGameObjectList)
        {
            obj2.SetActive(true);
            obj2.transform.position = new Vector3(0f, 0f, -3f + ((num + 1) * 1f));
            Pawn component = obj2.GetComponent<Pawn>();
            this.pawns.Add(component);
            this.allyPawns.Add(component);
            num++;
            if (num == allyCount)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Mirrors SpawnPlayerAllies, deactivating and unregistering the first allyCount allies, with 0
    /// or less meaning all.
    /// </summary>
    public void UnspawnPlayerAllies(int allyCount)
    {
        int num = 0;
        foreach (GameObject obj2 in this.playerAllyGameObjectList)
        {
            obj2.SetActive(false);
            Pawn component = obj2.GetComponent<Pawn>();
            this.pawns.Remove(component);
            this.allyPawns.Remove(component);
            num++;
            if (num == allyCount)
            {
                break;
            }
        }
    }

    private void OnUseBooster(BoostersManager.BoosterType boosterType)
    {
    }

    /// <summary>
    /// Adds a boxy entry to the first wave, then tops the pool up to that wave's total for the
    /// type; passing true skips the extra object InstanciatePawns adds for later waves.
    /// </summary>
    public void SpawnExtraBoxy()
    {
        string type = "boxy";
        int num = this.currentRoundInfo.enemyLevelEndless;
        WaveInfo info = this.currentRoundInfo.waveInfoList[0];
        info.AddEnemy(type, num);
        this.InstanciatePawns(info.GetCountForType(type), type, true);
    }

    /// <summary>
    /// PawnDead is raised first, which reaches OnPawnDead and unregisters the pawn. Only enemies
    /// are then deactivated, and the cast requires each to be a PawnAI. Any dead form spawns from
    /// the pool IntanciateEnemies filled, on the floor at the same spot and level.
    /// </summary>
    public void DeactivatePawn(Pawn pawn)
    {
        GameEventManager.PawnDead(pawn);
        if (pawn.isEnemy)
        {
            pawn.gameObject.SetActive(false);
            PawnAI pawnAI = (PawnAI)pawn;
            if (!string.IsNullOrEmpty(pawnAI.transformsWhenDead))
            {
                GetInstance().SpawnEnemy(pawnAI.transformsWhenDead, pawnAI.currentLevel, pawnAI.transform.position, true);
            }
        }
    }

    /// <summary>
    /// True only during the last wave, as FightManager reports it, with exactly one enemy in the
    /// list above 0 hp; dead enemies still listed are not counted.
    /// </summary>
    public bool IsOnlyLastEnemyRemaining()
    {
        bool flag = false;
        if (FightManager.GetInstance().IsCurrentlyLastWave())
        {
            int aliveCount = 0;
            foreach (Pawn pawn in this.enemyPawns)
            {
                if (pawn.hp > 0)
                {
                    aliveCount++;
                }
            }
            if (aliveCount == 1)
            {
                flag = true;
            }
        }
        return flag;
    }

    /// <summary>
    /// True when any living enemy's local y is below 0.01, that is, on the ground.
    /// </summary>
    public bool IsEnemyWithHpOnFloor()
    {
        bool flag = false;
        foreach (Pawn pawn in this.enemyPawns)
        {
            if (pawn.hp > 0)
            {
                if (pawn.transform.localPosition.y < 0.01f)
                {
                    flag = true;
                }
            }
        }
        return flag;
    }

    /// <summary>
    /// True when any enemy in the list has hp above 0.
    /// </summary>
    public bool IsEnemyWithHp()
    {
        bool flag = false;
        foreach (Pawn pawn in this.enemyPawns)
        {
            if (pawn.hp > 0)
            {
                flag = true;
            }
        }
        return flag;
    }
}
