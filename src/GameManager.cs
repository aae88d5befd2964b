/*
 * Runs one battle scene. Start sends play once to the Main scene. On the next run it spawns robots
 * and the player, creates every effect and projectile pool plus the monster pools the stage lists,
 * opens the game UI, and sets the starting wave and the last spawning wave, maxWave. Update waits
 * until the field has been empty for refreshMonsterTime seconds, then advances wave and calls
 * RefreshMonsters, which builds that wave's monsters from GlobalConfig through their factories.
 * When waves run out, or a shell-type boss's pieces reach zero total hp, PlaySettlement stops the
 * players, plays reward effects on timers and opens the end panel. State is shared through static
 * PlayerSystem and MonsterSystem members, which OnDestroy clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ServerBase.Config;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and reset to null in OnDestroy, so it only points at a live manager while the
	/// battle scene exists.
	/// </summary>
	public static GameManager Instance { get; private set; }

	/// <summary>
	/// Transform of the scene object named "Camera"; Start sets its pitch from
	/// PlayerSystem.IsAngleA.
	/// </summary>
	private Transform camera;
	/// <summary>
	/// Wave counter: 0 before the first spawn, raised by Update or by the novice-guide event, and
	/// mirrored into PlayerSystem.Wave. It ends one past maxWave when the normal settlement fires.
	/// </summary>
	private int wave;
	/// <summary>
	/// Last wave that spawns monsters: PlayerSystem.WaveControl when that is not 5, otherwise
	/// PlayerSystem.TrueWave.
	/// </summary>
	public int maxWave;
	/// <summary>
	/// Seconds gathered only while no monsters are alive and the game is not over; reset to 0 each
	/// time a wave is triggered.
	/// </summary>
	private float time;
	/// <summary>
	/// Latch so PlaySettlement runs at most once per battle from Update.
	/// </summary>
	private bool isPlayRewardEffect;
	/// <summary>
	/// Delay between the field emptying and the next wave: 4 seconds from Start, dropped to 0 once
	/// wave reaches maxWave so the step past the last wave happens on the next empty frame.
	/// </summary>
	private float refreshMonsterTime;

	/// <summary>
	/// When WaveControl is not 5, Start fills this with the X/Z spawn position of every monster in
	/// waves 1 to TrueWave, in wave order.
	/// </summary>
	[HideInInspector] public List<Vector2> _waveControlRange = new List<Vector2>();
	
	/// <summary>
	/// 是否为乌龟壳
	/// </summary>
	private bool isTurtleShell;

	/// <summary>
	/// 传送光柱
	/// </summary>
	private GameObject playerCollectCoin;
	/// <summary>
	/// The four multiplier tables are indexed by PlayerSystem.MonsterHpLevel - 1, so that level
	/// must be 1, 2 or 3. Combat tables serve range type 1 and far tables type 2; small entries
	/// serve monster type 1 and boss entries everything else.
	/// </summary>
	private int [] combatSmall = { 2, 4, 6 };
	private int [] combatBoss = { 90, 150, 200 };
	private int [] farSmall = { 2, 4, 6 };
	private int [] farBoss = { 90, 150, 200 };

	private void Awake()
	{
		Instance = this;
		// GameObject.Find returns null when no object has this name, and reading transform then
		// throws, so the scene must contain an object named "Camera".
		camera = GameObject.Find("Camera").transform;
		// The static event keeps a reference to this instance until OnDestroy removes the handler.
		PlayerSystem.EventRefreshNoviceGuideMonsters += PlayerSystem_EventRefreshNoviceGuideMonsters;
	}

	/// <summary>
	/// Novice-guide hook: each raise advances one wave and spawns it at once, without the Update
	/// timer. This is what moves wave off 0 during the guide, since Update does nothing before
	/// that.
	/// </summary>
	private void PlayerSystem_EventRefreshNoviceGuideMonsters()
	{
		wave++;
		RefreshMonsters();
	}

	private void Start()
	{
		// On the first entry the flag is set and the Main scene is loaded, and the rest of setup
		// is skipped. The full setup below runs only when the flag was already true.
		if (!PlayerSystem.IsBackToMainScene)
		{
			PlayerSystem.IsBackToMainScene = true;
			SceneManager.LoadScene("Main");
			return;
		}

		
		// Camera pitch is 45 degrees for angle A, otherwise 17 degrees.
		if (PlayerSystem.IsAngleA)
		{
			camera.localEulerAngles = new Vector3(45, 0, 0);
		}
		else
		{
			camera.localEulerAngles = new Vector3(17, 0, 0);
		}

		// The first wave appears 4 seconds after the field is found empty.
		refreshMonsterTime = 4;
		PlayerSystem.ResurgenceTime = 0;
		
		if (PlayerSystem.IsCompleteNoviceGuideStage)
		{
			// This condition reduces to "not both IsPlayerConfig and IsRobotConfig", so robots are
			// skipped only when both flags are set.
			if ((PlayerSystem.IsPlayerConfig && !PlayerSystem.IsRobotConfig) || !PlayerSystem.IsPlayerConfig)
			{
				var robotList = GlobalConfig.GetRobotList();

				// Robots are added to PlayerSystem.Players before the player, so in that list the
				// player follows every robot.
				for (int i = 0; i < robotList.Count; i++)
				{
					var pref = robotList[i];
					var gobj = Instantiate(Resources.Load<GameObject>("Prefabs/Models/Robot"));
					gobj.name = "Robot";
					gobj.transform.position = new Vector3(pref.X, 0, pref.Z);
					var robot = gobj.AddComponent<Robot>();
					robot.Init(pref);
					PlayerSystem.Players.Add(robot);
				}
			}
		}

		// The player model is the prefab named by the selected skin's item Model under
		// Prefabs/Models. It is placed at the X/Z of the player reference and registered both as
		// PlayerSystem.Player and in Players.
		var weaponItem = GlobalConfig.GetItemReference(PlayerSystem.SelectSkin);
		var pRef = GlobalConfig.GetPlayerReference();
		var gobj1 = Instantiate(Resources.Load<GameObject>($"Prefabs/Models/{weaponItem.Model}"));
		gobj1.name = weaponItem.Model;
		gobj1.transform.position = new Vector3(pRef.X, 0, pRef.Z);
		Player player = gobj1.AddComponent<Player>();
		player.Init(pRef);
		PlayerSystem.Player = player;
		PlayerSystem.Players.Add(player);
		// Each shared pool below is instantiated from Resources, given a fixed object name and
		// fitted with its factory component. Creation order does not matter here.
		var bowArrowPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/BowArrowObjectPool"));
		bowArrowPool.name = "BowArrowObjectPool";
		bowArrowPool.AddComponent<BowArrowFactroy>();
              
		var staffAttackPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/StaffAttackPool"));
		staffAttackPool.name = "StaffAttackPool";
		staffAttackPool.AddComponent<StaffAttackFactory>();

		var weaponDartsPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/WeaponDartsPool"));
		weaponDartsPool.name = "WeaponDartsPool";
		weaponDartsPool.AddComponent<WeaponDartsFactory>();
		var canvas = GameObject.Find("Canvas").transform;
		// The blood and buff pools live under the Canvas, with local position zeroed and scale
		// reset to one after parenting, unlike the world-space pools.
		var bulletPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/BloodObjectPool"));
		bulletPool.transform.SetParent(canvas);
		bulletPool.transform.localPosition = Vector3.zero;
		bulletPool.transform.localScale = Vector3.one;
		bulletPool.name = "BloodObjectPool";
		bulletPool.AddComponent<BloodFactory>();
		
		//buff
		var buffBulletPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/BuffObjectPool"));
		buffBulletPool.transform.SetParent(canvas);
		buffBulletPool.transform.localPosition = Vector3.zero;
		buffBulletPool.transform.localScale = Vector3.one;
		buffBulletPool.name = "BuffObjectPool";
		buffBulletPool.AddComponent<BuffFactory>();

		var meteoritePool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/MeteoriteRedCircleObjectPool"));
		meteoritePool.name = "MeteoriteRedCircleObjectPool";
		meteoritePool.AddComponent<MeteoriteRedCircleFactory>();

		var fireballRedCirclePool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/FireballRedCircleObjectPool"));
		fireballRedCirclePool.name = "FireballRedCircleObjectPool";
		fireballRedCirclePool.AddComponent<FireballRedCircleFactory>();
		
		var stoneRedCirclePool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/StoneRedCircleObjectPool"));
		stoneRedCirclePool.name = "StoneRedCircleObjectPool";
		stoneRedCirclePool.AddComponent<StoneRedCircleFactory>();
		
		var stompRedCirclePool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/StompRedCircleObjectPool"));
		stompRedCirclePool.name = "StompRedCircleObjectPool";
		stompRedCirclePool.AddComponent<StompRedCircleFactory>();
		
		var stompPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/StompObjectPool"));
		stompPool.name = "StompObjectPool";
		stompPool.AddComponent<StompFactory>();

		var fireExplosionPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/FireExplosionObjectPool"));
		fireExplosionPool.name = "FireExplosionObjectPool";
		fireExplosionPool.AddComponent<FireExplosionFactory>();
		
		
		var refreshMonsterPool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/RefreshMonsterObjectPool"));
		refreshMonsterPool.name = "RefreshMonsterObjectPool";
		refreshMonsterPool.AddComponent<RefreshMonsterFactory>();

		var whiteCirclePool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/WhiteCircleObjectPool"));
		whiteCirclePool.name = "WhiteCircleObjectPool";
		whiteCirclePool.AddComponent<WhiteCircleFactory>();
		
		//陨石
		var meteorites = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/MeteoriteObjectPool"));
		meteorites.name = "MeteoriteObjectPool";
		meteorites.AddComponent<MeteoriteFactory>();
		
		//火球
		var fireballs = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/FireballObjectPool"));
		fireballs.name = "FireballObjectPool";
		fireballs.AddComponent<FireballFactory>();
		
		//石头
		var stones = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/StoneObjectPool"));
		stones.name = "StoneObjectPool";
		stones.AddComponent<StoneFactory>();
		
		//雪球
		var snowballs = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SnowballObjectPool"));
		snowballs.name = "SnowballObjectPool";
		snowballs.AddComponent<SnowballFactory>();
		
		//流血
		var bleeds = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/BleedObjectPool"));
		bleeds.name = "BleedObjectPool";
		bleeds.AddComponent<BleedFactory>();
		
		//打击
		var strikes = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/StrikeObjectPool"));
		strikes.name = "StrikeObjectPool";
		strikes.AddComponent<StrikeFactory>();
		
		//打击
		var turtle = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/TurtleShellStrikeObjectPool"));
		turtle.name = "TurtleShellStrikeObjectPool";
		turtle.AddComponent<TurtleShellStrikeFactory>();

		var rectanglePool = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/RectangleObjectPool"));
		rectanglePool.name = "RectangleObjectPool";
		rectanglePool.AddComponent<RectangleFactory>();

		// A stage of 0 or below reads the model list for stage 1.
		var ms = GlobalConfig.GetModels(PlayerSystem.Stage > 0 ? PlayerSystem.Stage : 1);

		// Only the monster pools named in the stage's model list are created, and unknown names
		// are ignored. RefreshMonsters reaches these factories through their static Instance, so
		// every monster type used in the stage's waves should have its model listed here.
		for (int i = 0; i < ms.Count; i++)
		{
			switch (ms[i])
			{
				case "SmallDinosaur":
					var smallDinosaurObjp = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallDinosaurObjectPool"));
					smallDinosaurObjp.name = "SmallDinosaurObjectPool";
					smallDinosaurObjp.AddComponent<SmallDinosaurFactory>();
					break;
				case "Dinosaur":
					var dinosaurObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/DinosaurObjectPool"));
					dinosaurObj.name = "DinosaurObjectPool";
					dinosaurObj.AddComponent<DinosaurFactory>();
					break;
				case "SmallDragon":
					var smallDragonObjp = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallDragonObjectPool"));
					smallDragonObjp.name = "SmallDragonObjectPool";
					smallDragonObjp.AddComponent<SmallDragonFactory>();
					break;
				case "Dragon":
					var dragonObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/DragonObjectPool"));
					dragonObj.name = "DragonObjectPool";
					dragonObj.AddComponent<DragonFactory>();
					break;
				case "SmallGolem":
					var smallGolemObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallGolemObjectPool"));
					smallGolemObj.name = "SmallGolemObjectPool";
					smallGolemObj.AddComponent<SmallGolemFactory>();
					break;
				case "Golem":
					var golemObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/GolemObjectPool"));
					golemObj.name = "GolemObjectPool";
					golemObj.AddComponent<GolemFactory>();
					break;
				case "SmallTurtleShell":
					var smallTurtleShellObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallTurtleShellObjectPool"));
					smallTurtleShellObj.name = "SmallTurtleShellObjectPool";
					smallTurtleShellObj.AddComponent<SmallTurtleShellFactory>();
					break;
				case "TurtleShell":
					var turtleShellObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/TurtleShellObjectPool"));
					turtleShellObj.name = "TurtleShellObjectPool";
					turtleShellObj.AddComponent<TurtleShellFactory>();
					break;
				case "SmallSnowman":
					var smallSnowmanObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallSnowmanObjectPool"));
					smallSnowmanObj.name = "SmallSnowmanObjectPool";
					smallSnowmanObj.AddComponent<SmallSnowmanFactory>();
					break;
				case "Snowman":
					var snowmanObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SnowmanObjectPool"));
					snowmanObj.name = "SnowmanObjectPool";
					snowmanObj.AddComponent<SnowmanFactory>();
					break;

				case "Enemy_Orc":
                    GameObject smallOrcObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallOrcSKObjectPool"));
                    smallOrcObj.name = "SmallOrcSKObjectPool";
                    smallOrcObj.AddComponent<SmallOrcSkFactory>();
                    break;
                   
                case "BOSS_Orc":
                    var orcObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/OrcSKObjectPool"));
                    orcObj.name = "OrcSKObjectPool";
                    orcObj.AddComponent<OrcSkFactory>();
                    break;

                case "Enemy_ChestMonster":
					var smallChestMonsterObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallChestMonsterObjectPool"));
					smallChestMonsterObj.name = "SmallChestMonsterObjectPool";
					smallChestMonsterObj.AddComponent<SmallChestMonsterFactory>();
					break;
				case "BOSS_ChestMonster":
					var chestMonsterObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/ChestMonsterObjectPool"));
					chestMonsterObj.name = "ChestMonsterObjectPool";
					chestMonsterObj.AddComponent<ChestMonsterFactory>();
					break;
				case "Enemy_Fungi":
					var smallFungiObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallFungiObjectPool"));
					smallFungiObj.name = "SmallFungiObjectPool";
					smallFungiObj.AddComponent<SmallFungiFactory>();
					break;
				case "BOSS_Toadstool":
					var fungiObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/FungiObjectPool"));
					fungiObj.name = "FungiObjectPool";
					fungiObj.AddComponent<FungiFactory>();
					break;
				case "Enemy_EvilMage":
					var smallEvilMageObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallEvilMageObjectPool"));
					smallEvilMageObj.name = "SmallEvilMageObjectPool";
					smallEvilMageObj.AddComponent<SmallEvilMageFactory>();
					break;
				case "BOSS_EvilMage":
					var evilMageObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/EvilMageObjectPool"));
					evilMageObj.name = "EvilMageObjectPool";
					evilMageObj.AddComponent<EvilMageFactory>();
					break;
				case "Enemy_Shade":
					var smallShadowObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/SmallShadowObjectPool"));
					smallShadowObj.name = "SmallShadowObjectPool";
					smallShadowObj.AddComponent<SmallShadowFactory>();
					break;
				case "BOSS_Shadow":
					var shadowObj = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectPools/ShadowObjectPool"));
					shadowObj.name = "ShadowObjectPool";
					shadowObj.AddComponent<ShadowFactory>();
					break;
			}
		}
		
		
		// UIManager is attached to the Canvas before any panel is shown through it.
		GameObject.Find("Canvas").AddComponent<UIManager>();
		var gamePanel = UIManager.ShowPanel<GamePanel>();

		// The guide panel is shown on top of the game panel only while the novice-guide stage is
		// unfinished.
		if (!PlayerSystem.IsCompleteNoviceGuideStage)
		{
			UIManager.ShowPanel<NoviceGuidePanel>();
		}

		Camera.main.gameObject.AddComponent<ControllCamera>();

		// A configured start wave is applied only when IsPlayerConfig, IsWaveConfig and a positive
		// WaveConfig all hold. Because Update raises wave before spawning, WaveConfig 2 makes wave
		// 3 the first one spawned.
		if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsWaveConfig && PlayerSystem.WaveConfig > 0)
		{
			wave = PlayerSystem.WaveConfig;
			PlayerSystem.Wave = wave;
		}
		else
		{
			wave = 0;
			PlayerSystem.Wave = wave;
		}
		// TrueWave is the highest wave present in the monster config.
		PlayerSystem.TrueWave = GlobalConfig.GetMonstersMaxWave();
		//有特殊控制
		if (PlayerSystem.WaveControl != 5)
		{
			_waveControlRange.Clear();
			maxWave = PlayerSystem.WaveControl;
			
			for (int i = 1; i <= PlayerSystem.TrueWave; i++)
			{
				var monsters = GlobalConfig.GetMonsterListByWave(i);
				
				for (int j = 0; j < monsters.Count; j++)
				{
					var monster = monsters[j];
					_waveControlRange.Add(new Vector2(monster.X, monster.Z));
				}
			}	
		}
		else
		{
			maxWave = PlayerSystem.TrueWave;
		}
		
		// Buff choices from a previous run are dropped; PlaySettlement clears them again at the
		// end.
		PlayerSystem.SelectBuffItems.Clear();


		if (PlayerSystem.IsCompleteNoviceGuideStage)
		{
			PlayerSystem.SetIsEnterGameLand(true);
		}


		// The wave display is always started at 1, even when wave was preset from WaveConfig.
		PlayerSystem.OnShowWave(1);
		
		// On stage 2, until IsOneArtifact becomes nonzero, the artifact panel opens with timeScale
		// 0. That makes Time.deltaTime 0, so the wave timer in Update stands still until the time
		// scale is restored.
		if (PlayerSystem.Stage == 2 && PlayerSystem.IsOneArtifact == 0)
		{
			gamePanel.ShowNewPlayerArtifact();
			Time.timeScale = 0;
		}
	}

	/// <summary>
	/// Each frame checks for an empty field. During the novice guide nothing runs until wave is
	/// above 0, and nothing runs after IsGameOver is set.
	/// </summary>
	private void Update()
	{
		if (PlayerSystem.IsCompleteNoviceGuideStage || (!PlayerSystem.IsCompleteNoviceGuideStage && wave > 0))
		{
			if (MonsterSystem.Monsters.Count == 0 && !PlayerSystem.IsGameOver)
			{
				time += Time.deltaTime;

				// Worked case with maxWave 3: waves 1, 2 and 3 each spawn 4 seconds after the
				// field clears. At wave 3 the delay becomes 0, so once wave 3 is cleared the next
				// frame raises wave to 4, spawns nothing, and the branch below settles the battle.
				if (time >= refreshMonsterTime)
				{
					time = 0;
					wave++;

					// During the guide, every wave after the first reports one finished guide
					// step.
					if (wave > 1)
					{
						if (!PlayerSystem.IsCompleteNoviceGuideStage)
						{
							PlayerSystem.OnNoviceGuideCompleteStep();
						}
					}

					PlayerSystem.Wave = wave;

					if (wave <= maxWave)
					{
						PlayerSystem.OnShowWave(wave);
						RefreshMonsters();
						// The event name joins stage and wave; stage 3, wave 2 gives
						// "Enter_Level3_2".
						SDKManager.GetInstance().SetAnalytics("Enter_Level" + PlayerSystem.Stage + "_" + wave);
						PlayerSystem.SetDailyMission(1);
					}

					// Reaching the last wave zeroes the delay so the step past it needs no wait.
					if (wave >= maxWave)
					{
						refreshMonsterTime = 0;
					}
				}

				
				
				// Shell bosses end the battle when the CurrentHp of all pieces adds up to 0 or
				// less. An empty TurtleShellHp list sums to 0 and also ends it. The list is
				// cleared after settling.
				if (!isPlayRewardEffect && isTurtleShell)
				{
					int hp = 0;
					
					for (int i = 0; i < MonsterSystem.TurtleShellHp.Count; i++)
					{
						var item = MonsterSystem.TurtleShellHp[i];
						hp += item.CurrentHp;
					}

					if (hp <= 0)
					{
						isPlayRewardEffect = true;
						
						PlaySettlement();
						MonsterSystem.TurtleShellHp.Clear();
						return;
					}
				}
				else if (!isPlayRewardEffect && wave > maxWave)
				{
					isPlayRewardEffect = true;

					if (!PlayerSystem.IsCompleteNoviceGuideStage)
					{
						PlayerSystem.SetIsCompleteNoviceGuideStage(true);
					}

					

					PlaySettlement();
				}
			}
		}
	}

	/// <summary>
	/// Ends the battle: living players switch to the Win animation and stop running, and IsGameOver
	/// stops Update's wave logic. The reward effect plays at MonsterSystem.BossDeadPosition,
	/// vibration and the gold sound follow after 2 seconds, the coin bursts start after 2.5
	/// seconds, and the end panel opens after 6 seconds. Invoke and WaitForSeconds both follow the
	/// scaled game time.
	/// </summary>
	private void PlaySettlement()
	{
		PlayerSystem.IsChangeRun = false;
		int playerCount = PlayerSystem.Players.Count;

		for (int i = 0; i < playerCount; i++)
		{
			// Players at 0 hp or below keep their current state.
			if (PlayerSystem.Players[i].currentHp > 0)
			{
				PlayerSystem.Players[i].SetAnimator(Define.PlayerState.Win);
				PlayerSystem.Players[i].isStopRun = true;
			}
		}

		Global.PlayRewardsEffect(MonsterSystem.BossDeadPosition);
		Invoke(nameof(SetVibrate), 2f);
		Invoke(nameof(CollectGold), 2f);
		StartCoroutine(PlayPlayerCollectCoin());
		PlayerSystem.IsGameOver = true;
		PlayerSystem.SelectBuffItems.Clear();
		PlayerSystem.IsShow5WaveBuffPanel = false;
		PlayerSystem.IsShow5WaveBuffPanelComplete = false;
		UIManager.ClosePanel<ResurgencePanel>();
		// In the wave-count ending, wave is maxWave + 1 here, so this reports maxWave as the
		// passed wave.
		SDKManager.GetInstance().SetAnalytics("Pass_Level" + PlayerSystem.Stage + "_" + (wave - 1));
		SDKManager.GetInstance().SetAnalytics("Pass_Level" + PlayerSystem.Stage + "_Weapon_" + PlayerSystem.WeaponID);
		Invoke(nameof(ShowSettlementPanel), 6f);
	}

	private void SetVibrate()
	{
		// The vibration length is twenty times Define.VibrateOnceTime.
		SDKManager.GetInstance().VibrateOnce(Define.VibrateOnceTime * 20);
	}

	private void CollectGold()
	{
		AudioManager.GetInstance().SoundPlay("CollectGold", false);
	}

	/// <summary>
	/// Plays four bursts 0.2 seconds apart. The effect prefab must have child objects Dust, Glow
	/// and Sparks, each holding a ParticleSystem, besides its own root ParticleSystem.
	/// </summary>
	private IEnumerator PlayPlayerCollectCoin()
	{
		yield return new WaitForSeconds(2.5f);

		for (int i = 0; i < 4; i++)
		{
			if (playerCollectCoin == null)
			{
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Effects/PlayerCollectCoin");
				playerCollectCoin = Instantiate(prefab);
				playerCollectCoin.name = "PlayerCollectCoin";
				playerCollectCoin.transform.position = PlayerSystem.Player.transform.position;
				playerCollectCoin.transform.localEulerAngles = new Vector3(-90, 0, 90);
			}

			playerCollectCoin.GetComponent<ParticleSystem>().Play();
			playerCollectCoin.transform.Find("Dust").GetComponent<ParticleSystem>().Play();
			playerCollectCoin.transform.Find("Glow").GetComponent<ParticleSystem>().Play();
			playerCollectCoin.transform.Find("Sparks").GetComponent<ParticleSystem>().Play();
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// 根据玩家等级计算
	/// </summary>
	/// <returns></returns>
	private int GetAttackByPlayerLevel(int monsterType)
	{
		// The result is used by RefreshMonsters as the monster's hp: the weapon level's Attack
		// times a multiplier chosen by weapon range type, monster size and MonsterHpLevel.
		// Example: Attack 10, weapon type 3 (range type 2), boss, MonsterHpLevel 2 gives
		// farBoss[1] = 150, so 1500.
		int attack = Player.Instance.GetPlayerWeaponLevelReference().Attack;
		int weaponType = Player.Instance.GetPlayerWeaponReference().WeaponType;
		//近战
		int rangeType = 1;

		// Weapon types 1, 3 and 4 select range type 2; types 2, 5 and 6, and any other value, keep
		// range type 1.
		switch (weaponType)
		{
			case 1: //錐形
				rangeType = 2;
				break;
			case 3: //旋转标枪
				rangeType = 2;
				break;
			case 6: //马刀
				rangeType = 1;
				break;
			case 4: //双剑
				rangeType = 2;
				break;
			case 5: //弓箭
				rangeType = 1;
				break;
			case 2: //环形
				rangeType = 1;
				break;
		}
		
		// MonsterHpLevel outside 1 to 3 makes this index leave the arrays and throw
		// IndexOutOfRangeException.
		int index = PlayerSystem.MonsterHpLevel - 1;
		
		if (rangeType == 1)
		{
			//怪物伤害
			if (monsterType == 1)
			{
				attack *= combatSmall[index];
			}
			else
			{
				attack *= combatBoss[index];
			}
		}
		else
		{
			if (monsterType == 1)
			{
				attack *= farSmall[index];
			}
			else
			{
				attack *= farBoss[index];
			}
		}

		return attack;
	}

	/// <summary>
	/// Chooses the end panel: the skin offer appears only on stages 2, 5, 8 and so on, when
	/// GetSkinIndex lists at least one skin id that is also in the unlocked list. Every other case
	/// opens SettlementPanel with true.
	/// </summary>
	private void ShowSettlementPanel()
	{
		bool isControlSkin = false;
		var unlockSkins = PlayerSystem.GetUnlockSkins();
		
		if (!string.IsNullOrEmpty(PlayerSystem.GetSkinIndex))
		{
			// GetSkinIndex is a comma-separated list of integers; int.Parse throws FormatException
			// on any entry that is not a number.
			var parameters = PlayerSystem.GetSkinIndex.Split(',');
			for (int i = 0; i < parameters.Length; i++)
			{
				var parameter = parameters[i];
				//第几个不重复的
				bool isRepeat = false;
				for (int j = 0; j < unlockSkins.Count; j++)
				{
					if (int.Parse(parameter) == unlockSkins[j])
					{
						isControlSkin = true;
						isRepeat = true;
						break;
					}
				}
				
				// The first matching id is enough, so both loops stop there.
				if(isRepeat)
					break;
			}
		}

		// For stage 8, (8 - 2) % 3 is 0, so it qualifies; stage 6 gives 1 and does not.
		if (((PlayerSystem.GetStage() == 2 || (PlayerSystem.GetStage() - 2) % 3 == 0) && unlockSkins.Count > 0) && isControlSkin)
		{
			UIManager.ShowPanel<GetSkinAdvPanel>();
		}
		else
		{
			UIManager.ShowPanel<SettlementPanel>(true);
		}
	}

	/// <summary>
	/// Builds the monsters of the current wave from GlobalConfig's list, in list order. Odd monster
	/// types are small and even types are bosses; types missing from the switch are skipped. When
	/// MonsterSystem.Monster_HP is on, each entry's Hp is overwritten from GetAttackByPlayerLevel
	/// before creation.
	/// </summary>
	private void RefreshMonsters()
	{
		int wavetmp = wave;
		
		//有特殊的波数控制
		if (PlayerSystem.WaveControl != 5)
		{
			if (wave == PlayerSystem.WaveControl)
			{
				wavetmp = PlayerSystem.TrueWave;
			}
			else if (wave >= PlayerSystem.TrueWave)
			{
				wavetmp = PlayerSystem.TrueWave - 1;
			}
		}
		
		var monsters = GlobalConfig.GetMonsterListByWave(wavetmp);
		
		for (int i = 0; i < monsters.Count; i++)
		{
			var monster = monsters[i];
			int tempType = monster.MonsterType;
			

			switch (tempType)
			{
				case 1:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallDinosaur = SmallDinosaurFactory.Instance.CreateSmallDinosaur(monster);
					// Small monsters face a random yaw in whole degrees from 0 to 359.
					var ran1 = UnityEngine.Random.Range(0, 360);
					smallDinosaur.transform.localEulerAngles = new Vector3(0, ran1, 0);
					MonsterSystem.Monsters.Add(smallDinosaur);

					// With both config flags set, the method returns after the first small
					// monster, ending the whole loop and not just the switch, so no later entries
					// of the wave spawn.
					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}
					break;
				case 2:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var dinosaur = DinosaurFactory.Instance.CreateDinosaur(monster);
					var ran2 = UnityEngine.Random.Range(0, 360);
					// During the novice guide this boss always faces -180 degrees instead of a
					// random yaw.
					dinosaur.transform.localEulerAngles = new Vector3(0, PlayerSystem.IsCompleteNoviceGuideStage ? ran2 : -180, 0);
					MonsterSystem.Monsters.Add(dinosaur);
					// Bosses fill the boss hp display with their full hp as both current and
					// maximum.
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;
				case 3:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallDragon = SmallDragonFactory.Instance.CreateSmallDragon(monster);
					var ran3 = UnityEngine.Random.Range(0, 360);
					smallDragon.transform.localEulerAngles = new Vector3(0, ran3, 0);
					MonsterSystem.Monsters.Add(smallDragon);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}

					break;
				case 4:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var dragon = DragonFactory.Instance.CreateDragon(monster);
					var ran4 = UnityEngine.Random.Range(0, 360);
					dragon.transform.localEulerAngles = new Vector3(0, ran4, 0);
					MonsterSystem.Monsters.Add(dragon);
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;
				case 5:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallGolem = SmallGolemFactory.Instance.CreateSmallGolem(monster);
					var ran5 = UnityEngine.Random.Range(0, 360);
					smallGolem.transform.localEulerAngles = new Vector3(0, ran5, 0);
					MonsterSystem.Monsters.Add(smallGolem);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}
					break;
				case 6:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var golem = GolemFactory.Instance.CreateGolem(monster);
					var ran6 = UnityEngine.Random.Range(0, 360);
					golem.transform.localEulerAngles = new Vector3(0, ran6, 0);
					MonsterSystem.Monsters.Add(golem);
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;
				case 7:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallTurtleShell = SmallTurtleShellFactory.Instance.CreateSmallTurtleShell(monster);
					var ran7 = UnityEngine.Random.Range(0, 360);
					smallTurtleShell.transform.localEulerAngles = new Vector3(0, ran7, 0);
					MonsterSystem.Monsters.Add(smallTurtleShell);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}

					break;
				// Shell boss: the displayed total counts seven pieces, this entry plus two of
				// reference one and four of reference two, so 1 + 2 + 4 = 7.
				case 8:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					isTurtleShell = true;
					int hp = monster.Hp;
					var monster_1 = GlobalConfig.GetMonsterReferenceByMonsterID(monster.ID);

					for (int i1 = 0; i1 < 2; i1++)
					{
						hp += monster_1.Hp;
					}

					var monster_2 = GlobalConfig.GetMonsterReferenceByMonsterID(monster_1.ID);

					if (MonsterSystem.Monster_HP)
					{
						monster_2.Hp = GetAttackByPlayerLevel(2);
					}

					for (int i2 = 0; i2 < 4; i2++)
					{
						hp += monster_2.Hp;
					}

					// With Monster_HP the boss hp is split into seven equal whole pieces. For
					// example, Hp 1500 gives 214 per piece and a total of 1498, and the spawned
					// piece starts at 214.
					if (MonsterSystem.Monster_HP)
					{
						MonsterSystem.TurtleShellOneHp = monster.Hp / 7;
						MonsterSystem.TurtleShellTotalHp = MonsterSystem.TurtleShellOneHp * 7;
						MonsterSystem.TurtleShellTotalResHp = MonsterSystem.TurtleShellOneHp * 7;
						monster.Hp = MonsterSystem.TurtleShellOneHp;	
					}
					else
					{
						MonsterSystem.TurtleShellTotalHp = hp;
					}
                    
					// Only the spawned piece is entered into TurtleShellHp; Update watches that
					// list's CurrentHp sum to decide when the battle ends.
					MonsterSystem.TurtleShellHp.Clear();
					var turtleShellHp = new TurtleShellHp();
					turtleShellHp.CurrentHp = monster.Hp;
					turtleShellHp.Hp = monster.Hp;
					MonsterSystem.TurtleShellHp.Add(turtleShellHp);
					var turtleShell = TurtleShellFactory.Instance.CreateTurtleShell(monster, turtleShellHp, 0, Vector3.zero, -1);
					var ran8 = UnityEngine.Random.Range(0, 360);
					turtleShell.transform.localEulerAngles = new Vector3(0, ran8, 0);
					MonsterSystem.Monsters.Add(turtleShell);
					// The boss bar shows the seven-piece total, not the single piece's hp.
					MonsterSystem.OnRefreshBossHp(monster, MonsterSystem.TurtleShellTotalHp, MonsterSystem.TurtleShellTotalHp);
					break;
				case 9:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallSnowman = SmallSnowmanFactory.Instance.CreateSmallSnowman(monster);
					var ran9 = UnityEngine.Random.Range(0, 360);
					smallSnowman.transform.localEulerAngles = new Vector3(0, ran9, 0);
					MonsterSystem.Monsters.Add(smallSnowman);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}

					break;
				case 10:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var snowman = SnowmanFactory.Instance.CreateSnowman(monster);
					var ran10 = UnityEngine.Random.Range(0, 360);
					snowman.transform.localEulerAngles = new Vector3(0, ran10, 0);
					MonsterSystem.Monsters.Add(snowman);
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;


				case 11:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallOrc = SmallOrcSkFactory.Instance.CreateSmallOrcSk(monster);
					var ran11 = UnityEngine.Random.Range(0, 360);
					smallOrc.transform.localEulerAngles = new Vector3(0, ran11, 0);
					MonsterSystem.Monsters.Add(smallOrc);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}

					break;
				case 12:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var orc = OrcSkFactory.Instance.CreateOrcSk(monster);
					var ran12 = UnityEngine.Random.Range(0, 360);
					orc.transform.localEulerAngles = new Vector3(0, ran12, 0);
					MonsterSystem.Monsters.Add(orc);
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;
				case 15:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallChestMonster = SmallChestMonsterFactory.Instance.CreateSmallChestMonster(monster);
					var ranChest15 = UnityEngine.Random.Range(0, 360);
					smallChestMonster.transform.localEulerAngles = new Vector3(0, ranChest15, 0);
					MonsterSystem.Monsters.Add(smallChestMonster);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}

					break;
				case 16:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var chestMonster = ChestMonsterFactory.Instance.CreateChestMonster(monster);
					var ranChest16 = UnityEngine.Random.Range(0, 360);
					chestMonster.transform.localEulerAngles = new Vector3(0, ranChest16, 0);
					MonsterSystem.Monsters.Add(chestMonster);
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;
				case 13:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallFungi = SmallFungiFactory.Instance.CreateSmallFungi(monster);
					var ranFungi13 = UnityEngine.Random.Range(0, 360);
					smallFungi.transform.localEulerAngles = new Vector3(0, ranFungi13, 0);
					MonsterSystem.Monsters.Add(smallFungi);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}

					break;
				// Same seven-piece split and hp tracking as type 8, built through FungiFactory.
				case 14:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					isTurtleShell = true;
					int hpFungi14 = monster.Hp;
					var fungiMonster_1 = GlobalConfig.GetMonsterReferenceByMonsterID(monster.ID);

					for (int i3 = 0; i3 < 2; i3++)
					{
						hpFungi14 += fungiMonster_1.Hp;
					}

					var fungiMonster_2 = GlobalConfig.GetMonsterReferenceByMonsterID(fungiMonster_1.ID);

					if (MonsterSystem.Monster_HP)
					{
						fungiMonster_2.Hp = GetAttackByPlayerLevel(2);
					}

					for (int i4 = 0; i4 < 4; i4++)
					{
						hpFungi14 += fungiMonster_2.Hp;
					}

					if (MonsterSystem.Monster_HP)
					{
						MonsterSystem.TurtleShellOneHp = monster.Hp / 7;
						MonsterSystem.TurtleShellTotalHp = MonsterSystem.TurtleShellOneHp * 7;
						MonsterSystem.TurtleShellTotalResHp = MonsterSystem.TurtleShellOneHp * 7;
						monster.Hp = MonsterSystem.TurtleShellOneHp;
					}
					else
					{
						MonsterSystem.TurtleShellTotalHp = hpFungi14;;
					}

					MonsterSystem.TurtleShellHp.Clear();
					var turtleShellHpFungi = new TurtleShellHp();
					turtleShellHpFungi.CurrentHp = monster.Hp;
					turtleShellHpFungi.Hp = monster.Hp;
					MonsterSystem.TurtleShellHp.Add(turtleShellHpFungi);
					var turtleShellFungi = FungiFactory.Instance.CreateFungi(monster, turtleShellHpFungi, 0, Vector3.zero, -1);
					var ranFungi14 = UnityEngine.Random.Range(0, 360);
					turtleShellFungi.transform.localEulerAngles = new Vector3(0, ranFungi14, 0);
					MonsterSystem.Monsters.Add(turtleShellFungi);
					MonsterSystem.OnRefreshBossHp(monster, MonsterSystem.TurtleShellTotalHp, MonsterSystem.TurtleShellTotalHp);
					break;
				case 19:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallEvilMage = SmallEvilMageFactory.Instance.CreateSmallEvilMage(monster);
					var ranEvilMage19 = UnityEngine.Random.Range(0, 360);
					smallEvilMage.transform.localEulerAngles = new Vector3(0, ranEvilMage19, 0);
					MonsterSystem.Monsters.Add(smallEvilMage);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}
					break;
				case 20:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					var evilMage = EvilMageFactory.Instance.CreateEvilMage(monster);
					var ranEvilMage20 = UnityEngine.Random.Range(0, 360);
					evilMage.transform.localEulerAngles = new Vector3(0, ranEvilMage20, 0);
					MonsterSystem.Monsters.Add(evilMage);
					MonsterSystem.OnRefreshBossHp(monster, monster.Hp, monster.Hp);
					break;
				case 17:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(1);
					}
					var smallShadowTurtleShell = SmallShadowFactory.Instance.CreateSmallShadow(monster);
					var ranShadow17 = UnityEngine.Random.Range(0, 360);
					smallShadowTurtleShell.transform.localEulerAngles = new Vector3(0, ranShadow17, 0);
					MonsterSystem.Monsters.Add(smallShadowTurtleShell);

					if (PlayerSystem.IsPlayerConfig && PlayerSystem.IsOneMonsterConfig)
					{
						return;
					}
					break;
				// Same seven-piece split and hp tracking as type 8, built through ShadowFactory.
				case 18:
					if (MonsterSystem.Monster_HP)
					{
						monster.Hp = GetAttackByPlayerLevel(2);
					}
					isTurtleShell = true;
					int hpShadow18 = monster.Hp;
					var Shadow_1 = GlobalConfig.GetMonsterReferenceByMonsterID(monster.ID);

					for (int i5 = 0; i5 < 2; i5++)
					{
						hpShadow18 += Shadow_1.Hp;
					}

					var Shadow_2 = GlobalConfig.GetMonsterReferenceByMonsterID(Shadow_1.ID);

					if (MonsterSystem.Monster_HP)
					{
						Shadow_2.Hp = GetAttackByPlayerLevel(2);
					}

					for (int i6 = 0; i6 < 4; i6++)
					{
						hpShadow18 += Shadow_2.Hp;
					}

					if (MonsterSystem.Monster_HP)
					{
						MonsterSystem.TurtleShellOneHp = monster.Hp / 7;
						MonsterSystem.TurtleShellTotalHp = MonsterSystem.TurtleShellOneHp * 7;
						MonsterSystem.TurtleShellTotalResHp = MonsterSystem.TurtleShellOneHp * 7;
						monster.Hp = MonsterSystem.TurtleShellOneHp;	
					}
					else
					{
						MonsterSystem.TurtleShellTotalHp = hpShadow18;
					}

					MonsterSystem.TurtleShellHp.Clear();
					var turtleShellHpShadow = new TurtleShellHp();
					turtleShellHpShadow.CurrentHp = monster.Hp;
					turtleShellHpShadow.Hp = monster.Hp;
					MonsterSystem.TurtleShellHp.Add(turtleShellHpShadow);
					var turtleShellShadow = ShadowFactory.Instance.CreateShadow(monster, turtleShellHpShadow, 0, Vector3.zero, -1);
					var ranShadow18 = UnityEngine.Random.Range(0, 360);
					turtleShellShadow.transform.localEulerAngles = new Vector3(0, ranShadow18, 0);
					MonsterSystem.Monsters.Add(turtleShellShadow);
					MonsterSystem.OnRefreshBossHp(monster, MonsterSystem.TurtleShellTotalHp, MonsterSystem.TurtleShellTotalHp);
					break;
			}
		}
	}

	/// <summary>
	/// Clears the shared player and monster lists so the next battle starts empty. It also unhooks
	/// the static guide event, so raising it later cannot reach this destroyed manager.
	/// </summary>
	private void OnDestroy()
	{
		// Stops any DOTween tweens that target this object's transform.
		transform.DOKill();
		PlayerSystem.Players.Clear();
		MonsterSystem.Monsters.Clear();
		Instance = null;
		PlayerSystem.EventRefreshNoviceGuideMonsters -= PlayerSystem_EventRefreshNoviceGuideMonsters;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
	}
}
