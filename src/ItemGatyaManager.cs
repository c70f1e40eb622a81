/*
 * Runs the item lottery screen. A coin or ticket press posts a draw request to the server, and the
 * reply names an item that is downloaded and kept hidden. A timed sequence of camera moves,
 * particle effects and treasure-box colour changes then plays before the item is revealed. Start
 * records the scene to return to, refreshes the account and fills the cost labels.
 * OnClickStartGatya and OnClickTicket lead to StartGatya, which calls SetAnimations to schedule
 * the whole timeline with SimpleTimer. Update spins whatever rotateTarget holds. OnClickSkip jumps
 * to the end state, OnClickResetGatya restores the start state, and isGatyaButtonClicked blocks a
 * second request until one of these or an error clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemGatyaManager : MonoBehaviour {

	public ItemGatyaUIEffect UIEffect;
	public GatyaUIManager UIManager;

	public GameObject originObject;
	private Transform origin;

	public float itemUpSpeed;

	public ShakeCamera gatyaCamera;
	public ItemGatyaCamera itemGatyaCamera;
	public CameraAxisManager cameraAxisManager;

	public GameObject meteoObject;
	public GameObject skipCollidar;
	private Meteo meteo; 

	public StatusBar statusBar;

	// エフェクト準備
	public GameObject nowLoadingPrefab;
	public GameObject effectStromPrefab;
	public GameObject effectFlameEnphantPrefab;
	public GameObject effectLifeStreamPrefab;
	public GameObject effectFireWavePrefab;
	public GameObject effectKiraKiraPrefab;
	public GameObject effectThunderPrefab;
	public GameObject effectEternalFirePrefab;
	private GameObject effectStorm;
	private GameObject effectFlameEnphant;
	private GameObject effectFireWave;
	public GameObject effectFireSmoke;
	private GameObject effectLifeStream;
	private GameObject effectEternalFire;
	private List<GameObject> effects;

	// 宝箱の回転速度
	private float rotationVelocity = 50.0f;
	
	// Itemを保管するデリゲート
	private Action<GameObject> itemDelegate;

	// ガチャによって生成されるアイテム
	private GameObject getItem;

	// 宝箱
	private TreasureBox treasure;

	// 回転の対象となる目玉
	private GameObject rotateTarget;

	// 宝箱回転加速中
	private bool isRotaionAccelaretingly;

	// カメラの初期位置
	private Vector3 cameraFirstPos;

	// ロードマスク
	private NowLoading nowLoading;

	// アイテム格納コンテナ
	private GameObject itemContainer;

	// 取得コイン
	private int getCoinValue;

	/// <summary>
	/// Static, so the value outlives the scene being reloaded when the player comes back from the
	/// Status screen and a new instance runs Start.
	/// </summary>
	private static string prevStatusReturnScene;

	// ガチャタイプ指定
	public static string gatyaId = "Medieval";

	// API URL
	public static string gatyaApiBaseUrl = "https://api.gatya.game.example";
	/// <summary>
	/// Base for both draw POSTs; the lottery description and logo are read from gatyaApiBaseUrl
	/// instead.
	/// </summary>
	private string gatyaApiMainUrl = "https://api.guild.game.example";

	// 戻る画面
	public static string returnScene = "Home";

	// ガチャ情報
	private ItemGatyaUIEffect.GatyaData gatyaData;

	// ガチャボタンクリック制御
	private bool isGatyaButtonClicked;

	private ListX<ItemGatyaAnimation> animationList = new ListX<ItemGatyaAnimation>();

	private void Start() {
		// The previous ReturnScene is kept so that OnClickExit can restore it on leaving this
		// screen; coming back from the Status that this screen's status bar opened keeps it.
		if (StatusManager.ReturnScene != "ItemGatya") prevStatusReturnScene = StatusManager.ReturnScene;
		// Both the status manager and the status bar are pointed back at this screen, so leaving
		// for Status returns here.
		StatusManager.ReturnScene = StatusBar.reterunScene = "ItemGatya";

		GuildAccount.RefleshMe ((GuildAccount.Account d) => {
			statusBar.Refresh();
		});

		effects = new List<GameObject> ();
		// Saved once so OnClickResetGatya can put the main camera back after the timeline has
		// moved it.
		cameraFirstPos = Camera.main.transform.position;
		origin = originObject.transform;
		cameraAxisManager.StartRotation(new CameraRotation.Normal(1f));

		// Parent of each downloaded item, lifted 0.2 above the origin; at the end of the timeline
		// it becomes rotateTarget, so the item spins in place of the box.
		itemContainer = new GameObject();
		itemContainer.name = "ItemContainer";
		itemContainer.transform.position = new Vector3(0, 0.2f, 0);

		// ロゴとガチャ情報をロードしつつ、黒い幕をスーッとはずしつつ、ガチャ情報を表示
		ThreadUtil.Initialize ();

		// The callback runs only when the lottery data loaded; otherwise gatyaData stays null,
		// which OnClickTicket checks before offering a ticket draw.
		UIEffect.ShowLogo (ItemGatyaManager.gatyaId, (ItemGatyaUIEffect.GatyaData gatyaData) => {
			this.gatyaData = gatyaData;
			// Shows owned tickets over the ticket cost, for example "3/5" when the account holds 3
			// and a draw costs 5.
			GameObject.Find("Ticket").transform.FindChild("Label").GetComponent<UILabel>().text = GuildAccount.Me.gatyaTicket + "/" + gatyaData.ticket;
			UIManager.SetCoinGoldLabel(gatyaData.coin, gatyaData.gold);
			// A coin cost of zero means the draw is paid in gold, so the status bar switches to
			// show gold instead of coins.
			if(gatyaData.coin == 0) {
				statusBar.ChangeStatus(StatusBar.STATUS_GOLD);
			} else {
				statusBar.ChangeStatus(StatusBar.STATUS_COIN);
			}
			statusBar.Refresh();
		});
	}

	// スキップボタン
	public void OnClickSkip() {
		// スキップのできない時間がある
		skipCollidar.SetActive(false);

		// The end state is built behind a black screen during the one-second timer, and the fade
		// back starts as the callback runs.
		UIManager.FadeoutBlack();

		SimpleTimer.setTimer(1f, () => {
			UIManager.FadefromBlack();
				
			// ガチャアイテムが目の前に瞬時に出現
			rotateTarget = itemContainer;
			AudioUtil.crossfade(GameObject.Find("Sound_BGM"), GameObject.Find("Sound_Wind"), 1f);

			// タイマーの全破棄
			ScreenUtil.FindRootObject().ToListX<GameObject>().ForEach(obj => {
				if(obj.name == "timer") {
					Destroy(obj);
				}
			});

			// 数値表示モードにして
			cameraAxisManager.StartRotation(new CameraRotation.None());
			itemGatyaCamera.isLookingAtOrigin = true;
			
			// オブジェクト達を強制破壊
			gatyaCamera.StopShake();
			itemGatyaCamera.StopClose();

			// カメラの正面からアイテムを表示する
			itemGatyaCamera.gameObject.transform.position = GameObject.Find("CameraPosition_4").transform.position;
			itemGatyaCamera.gameObject.transform.rotation = GameObject.Find("CameraPosition_4").transform.rotation;
			isGatyaButtonClicked = false;


			// objectを破壊
			if(effectStorm != null) {
				Destroy(effectStorm);
			}
			if(effectEternalFire != null) {
				Destroy(effectEternalFire);
			}
			if(effectLifeStream) {
				Destroy(effectLifeStream);
			}
			if(effectFlameEnphant) {
				Destroy(effectFlameEnphant);
			}
			// getItem and treasure are set by StartGatya; the skip collider is only switched on
			// 2.5 s into the timeline, after both exist.
			getItem.SetActive(true);

			// 回転はおとなしくなって
			rotationVelocity = 15f;
			isRotaionAccelaretingly = false;
			
			// Item Window表示
			UIManager.ShowItemWindow();

			// キャラクターをアイテムの位置にもどす
			itemDelegate = null;
			treasure.Close();
			treasure.transform.position = new Vector3(0, -1.7f, 0);

			// お金表示
			if(getCoinValue != -1) {
				SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(338).Replace("@@", getCoinValue.ToString()), null, null);
			}

			statusBar.Refresh();
		});
	}
	
	public void OnClickExit()
	{
		// The scene change waits for the one-second blackout, and the ReturnScene saved in Start
		// is restored before leaving.
		UIEffect.BlackOut(1f, () => {
			HomeManager.skipMode = HomeManager.MovieSkipMode.SkipAndShowGatya;
			StatusManager.ReturnScene = prevStatusReturnScene;
			Application.LoadLevel(returnScene);
		});
	}

	public void OnClickResetGatya() {
		GameObject.Find ("Ticket").transform.FindChild ("Label").GetComponent<UILabel> ().text = GuildAccount.Me.gatyaTicket + "/" + gatyaData.ticket;

		UIManager.HideItemWindow();
		UIManager.FadeoutBlack();


		// The reset runs 0.5 s later, behind the black fade started just above.
		SimpleTimer.setTimer (0.5f, () => {
			cameraAxisManager.StartRotation(new CameraRotation.Normal(1f));
			// The camera returns to the spot saved in Start, and the axis rotation starts again as
			// it did at scene start.
			Camera.main.transform.position = cameraFirstPos;
			itemGatyaCamera.isLookingAtOrigin = true;
			itemGatyaCamera.StopClose();
			isGatyaButtonClicked = false;
			
			// シーン用のオブジェクトを破壊
			if(effectStorm != null) {
				Destroy(effectStorm);
			}
			if(effectEternalFire != null) {
				Destroy(effectEternalFire);
			}
			if(effectLifeStream) {
				Destroy(effectLifeStream);
			}
			if(effectFlameEnphant) {
				Destroy(effectFlameEnphant);
			}

			UIManager.FadefromBlack();
			UIManager.ShowGatyaButton();

			// トレジャーボックスも元に戻る
			treasure.Close();
			treasure.transform.position = new Vector3(0, -1.7f, 0);

			// The downloaded item is destroyed, so the next draw instantiates a new one into
			// itemContainer.
			Destroy(getItem);

			UIManager.ActivateLabels();
			
			// StartGatya finds the box again by name on the next draw.
			treasure = null;
		});
	}
	
	public void OnClickStartGatya() {
		// Guards against a second request while one is pending or its result is still on screen.
		if (!isGatyaButtonClicked) {
			Debug.Log ("clicked.");
			// ロードマスクをだして
			nowLoading = NowLoading.show (nowLoadingPrefab);
			isGatyaButtonClicked = true;
			
			// Posts to "/gatya/{gatyaId}/{PlayerId}" with the account token; on success the flag
			// stays set until skip or reset clears it.
			GAuth.SimpleHttp.Post(gatyaApiMainUrl + "/gatya/" + ItemGatyaManager.gatyaId + "/" + GuildAccount.PlayerId, GuildConnecter.AppendToken(null), (string d) => {
				var result = KSParser.Parse (d);
				StartGatya (result);
			}, (GAuth.Client.HTTPError e) => {
				// Status 400 gets its own message; any other failure is logged and shows a generic
				// one. Both paths clear the flag and the loading mask so the button works again.
				if(e.statusCode == 400) {
					SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(339), null, null);
				} else {
					Debug.LogError("[ItemGatyaManager] error:" + e.body);
					SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(78), null, null);
				}
				isGatyaButtonClicked = false;
				nowLoading.end();
			});
		}
	}

	public void OnClickTicket() {
		// Needs gatyaData, because the confirmation text shows the ticket cost from it.
		if (!isGatyaButtonClicked && gatyaData != null) {
			SimpleDialog.showDialog(SimpleDialog.DialogType.Question, LanguageManager.getString(388).Replace("@@", gatyaData.ticket.ToString()), () => {
				Debug.Log ("ticket-clicked.");
				// ロードマスクをだして
				nowLoading = NowLoading.show (nowLoadingPrefab);
				isGatyaButtonClicked = true;
				
				// Same flow as OnClickStartGatya but on the "/ticketGatya/" path, with its own
				// message for status 400.
				GAuth.SimpleHttp.Post(gatyaApiMainUrl + "/ticketGatya/" + ItemGatyaManager.gatyaId + "/" + GuildAccount.PlayerId, GuildConnecter.AppendToken(null), (string d) => {
					var result = KSParser.Parse (d);
					StartGatya (result);
				}, (GAuth.Client.HTTPError e) => {
					if(e.statusCode == 400) {
						SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(390), null, null);
					} else {
						Debug.LogError("[ItemGatyaManager] error:" + e.body);
						SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(78), null, null);
					}
					isGatyaButtonClicked = false;
					nowLoading.end();
				});
			}, null);
		}
	}

	private void StartGatya(KSParser.PSValue result) {
		GuildAccount.RefleshMe ();
		UIManager.HideGatyaButton (0.5f);
		// The reply's "name" value is the asset name handed to the downloader.
		var itemName = result.Get ("name").ToString ();
		// アイテムの読み込み
		AssetDownloader.Instance.Instantiate(itemName, 1, itemContainer.transform, (assetData, obj) => {
			AudioUtil.crossfade(GameObject.Find("Sound_Wind"), GameObject.Find("Sound_BGM"), 1f);
			
			// TreasureBox
			this.treasure = GameObject.Find("TreasureBox").GetComponent<TreasureBox>();
			this.rotateTarget = treasure.gameObject;
			treasure.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
			treasure.transform.position = new Vector3(0, -1.7f, 0);
			obj.layer = 12;
			// The item stays hidden until the box opens at the end of the timeline, or until a
			// skip.
			obj.SetActive(false);
			getItem = obj;
			
			
			// ロードマスクを消す
			nowLoading.end();
			
			
			// 情報表示
			UIManager.SetItemExp(assetData.explain);
			UIManager.SetItemName(assetData.name);
			UIManager.SetItemParams(assetData.param);
			UIManager.SetItemRare(assetData.rare);
			
			// シーンの動画を開始する
			treasure.TurnBlack();
			this.rotateTarget = treasure.gameObject;

			if(result.Get("coin") == null) {
				getCoinValue = -1;
			} else {
				getCoinValue = result.Get("coin").ToInt();
			}

			SetAnimations(assetData);
		});
	}

	/// <summary>
	/// Every step is scheduled at once, relative to now. With endTime 21 and shrinkTime 2, the
	/// steps fire at 0, 1, 2.5, 6, 10, 13, 15, 17, 19 and 21 s, then 24 s (rarity) and 27 s (item
	/// window).
	/// </summary>
	private void SetAnimations(AssetData assetData) {
		// 動画シーン作成
		SimpleTimer.setTimer(0f, () => {
			cameraAxisManager.StartRotation(new CameraRotation.Accelerating(5f, 40f,  2f));
			UIEffect.WhiteOut(2f);
			effectLifeStream = (GameObject) Instantiate(effectLifeStreamPrefab);
			effects.Add (effectLifeStream);
		});
		SimpleTimer.setTimer(1f, () => {
			// 特異点を発見してエフェクトを停止
			StopEffect(effectLifeStream);
		});
		SimpleTimer.setTimer(2.5f, () => {
			// Skipping is possible from 2.5 s until the 15 s step switches the collider off again.
			skipCollidar.SetActive(true);
			UIEffect.DismissWhiteOut(1f);
			itemGatyaCamera.SetPositionTo(GameObject.Find("CameraPosition_1"));
			itemGatyaCamera.CloseTo(GameObject.Find("CameraPosition_2"), new Vector2(3f, 0.4f), 80);
			effectStorm = (GameObject) Instantiate(effectStromPrefab, origin.position, origin.rotation);
			effects.Add(effectStorm);					
		});
		SimpleTimer.setTimer(6f, () => {
			this.ShakeCamera(4f, 0.04f);
			UIEffect.WhiteOut(0.15f, () => {
				UIEffect.DismissWhiteOut(0.15f);
				itemGatyaCamera.SetPositionTo(GameObject.Find("CameraPosition_3"));
				itemGatyaCamera.CloseTo(GameObject.Find("CameraPosition_4"), new Vector2(3f, 0.8f), 80);
			});
			effectFlameEnphant = (GameObject) Instantiate(effectFlameEnphantPrefab);
			effectFlameEnphant.transform.localScale = new Vector3(7f, 7f, 7f);
			effects.Add(effectFlameEnphant);
			// Nested timer, so this fires at 6 + 4 = 10 s, when the storm and flame effects are
			// told to stop.
			SimpleTimer.setTimer(4f, () => {
				effectEternalFire = (GameObject) Instantiate(effectEternalFirePrefab);
				effects.Add(effectEternalFire);
				StopEffect(effectStorm);
				StopEffect(effectFlameEnphant);
			});
		});
		// シーン終了までの時間
		var endTime = 21;
		// 収束するまでの時間
		var shrinkTime = 2;

		// 中盤
		SimpleTimer.setTimer (10f, () => {
			itemGatyaCamera.SetPositionTo(GameObject.Find("CameraPosition_4"));
			itemGatyaCamera.CloseTo(GameObject.Find("CameraPosition_5"), new Vector2(3f, 0.8f), 80);

			// From 10 s to 13 s Update lifts the box by 0.45 units per second, about 1.35 units in
			// all.
			itemDelegate = (obj) => {
				obj.transform.position +=  new Vector3(0, Time.deltaTime*0.45f, 0);
			};
			// 21 - 10 + 2 = 13 s of shaking, lasting from 10 s until the shrink ends at 23 s.
			ShakeCamera(endTime - 10 + shrinkTime ,0.05f);
		});
		SimpleTimer.setTimer (13f, () => {
			itemDelegate = null;
			// Treasureの中央に vsVectorが集まる。
			ThunderEffect(() => {
				// Acceleration starts with the third thunder strike, about 0.2 s after this step.
				isRotaionAccelaretingly = true;
				// A rareType of 0 or NORMAL turns the box silver; any other turns it white. The 15
				// s step makes every box white anyway.
				if(assetData.rareType == 0 || assetData.rareType == RareType.NORMAL){
					treasure.TurnSilver();
				} else {
					treasure.TurnWhite();
				}
			});

		});
		SimpleTimer.setTimer(15f, () => {
			skipCollidar.SetActive(false);
			// Accelerating mode is on by now, so Update keeps adding 80 per second to this value.
			rotationVelocity = 250;
			ThunderEffect();
			treasure.TurnWhite();
		});
		SimpleTimer.setTimer(17f, () => {
			rotationVelocity = 400;
			ThunderEffect();
		});
		SimpleTimer.setTimer(19f, () => {
			treasure.StartSparkle();
			itemGatyaCamera.StartBloom(4f);
		});

		SimpleTimer.setTimer(endTime, () => {
			// The final box colour is gold for rareType 0 and silver otherwise; the same value 0
			// also plays the sound effect at the rarity step.
			if(assetData.rareType == 0){
				//gold
				treasure.TurnGold();
			} else {
				treasure.TurnSilver();
			}
			Instantiate(effectThunderPrefab);
			isRotaionAccelaretingly = false;
			rotationVelocity = 15;
			cameraAxisManager.StartRotation(new CameraRotation.None());

			// From here the item container spins at the calm speed of 15, and the box stops
			// turning.
			rotateTarget = itemContainer;
			treasure.transform.LookAt(treasure.transform.position + (Camera.main.transform.position- treasure.transform.position).ToFlatVector3());
			// The callback runs after the two-second shrink and reveals the item, pulls the camera
			// in toward the origin and opens the box.
			treasure.Shrink(() => {
				treasure.StopSparkle();
				itemGatyaCamera.StopBloom();
				getItem.SetActive(true);
				itemGatyaCamera.CloseTo(originObject, new Vector2(1.5f,0.3f), 40f);
				treasure.TurnDefault();
				treasure.Open(2f);
			}, shrinkTime, 0.4f);
		});
		// 光の収束が問題なく終了したら、レアリティを表示する。
		SimpleTimer.setTimer (endTime + shrinkTime + 1, () => {
			if(assetData.rareType == 0){
				SimpleTimer.setTimer (0.5f, () => {
					GameObject.Find("Sound_SE").GetComponent<AudioSource>().Play();
				});
			}
			// Runs one second after the shrink should have finished, at 24 s.
			itemGatyaCamera.isLookingAtOrigin = false;
			UIManager.ShowRare(assetData);
		});
		// 演出最後
		SimpleTimer.setTimer (endTime + shrinkTime + 4, () => {
			statusBar.Refresh();
			UIManager.ShowItemWindow();
			AudioUtil.crossfade(GameObject.Find("Sound_BGM"), GameObject.Find("Sound_Wind"), 1f);



			// 取得コインダイアログ
			if(getCoinValue != -1) {
				SimpleDialog.showDialog(SimpleDialog.DialogType.Inform, LanguageManager.getString(338).Replace("@@", getCoinValue.ToString()), null, null);
			}
		});
	}

	/* 雷演出 */
	private void ThunderEffect(Action LastHitCallBack = null) {
		// Three thunder instances are spawned 0.1 s apart. When indices run from 0, the callback
		// fires with the third one (i == 2), at 0.2 s.
		3.Times((int i) => {
			SimpleTimer.setTimer(i * 0.1f, () => {
				Instantiate(effectThunderPrefab);
				if(i == 2 && LastHitCallBack != null) {
					LastHitCallBack();
				}
			});
		});
	}

	/* エフェクトを停止させる */ 
	private void StopEffect(GameObject effect) {
		// A null effect, such as one already destroyed by skip or reset, is ignored.
		if(effect == null) {
			return ;
		}
		var particle = effect.GetComponent<ParticleSystem>();
		if(particle != null) {
			// Turning looping off lets the particles finish their current cycle and stop, without
			// destroying the object.
			particle.loop = false;
		}

		/* Childも再帰的に止める */
		effect.Children().ForEach((obj) => {
			StopEffect(obj);
		});
	}	
	
	/* カメラを揺らす */
	private void ShakeCamera(float time, float shakeWidth)
	{
		ItemGatyaCamera camera = gatyaCamera.GetComponent<ItemGatyaCamera> ();
		// The shake itself is delegated to the camera, with a completion callback that does
		// nothing.
		gatyaCamera.CatchShake (time, shakeWidth, () => {
			return;
		});
	}

	/* Treasure回転 　*/
	private void Update() {
		if(itemDelegate != null) {
			// The delegate always acts on the box, not on rotateTarget, so treasure must be set
			// whenever itemDelegate is.
			itemDelegate(treasure.gameObject);
		}

		// 宝箱回転
		if(rotateTarget != null) {
			// Rotate takes degrees, so each second turns π × rotationVelocity degrees. At 15 that
			// is about 47° per second, and at 400 about 1257°. In accelerating mode the speed
			// grows by 80 each second on top.
			if(isRotaionAccelaretingly) {
				rotateTarget.transform.Rotate(new Vector3(0, (float)Math.PI * Time.deltaTime * rotationVelocity, 0));
				rotationVelocity += Time.deltaTime * 80;
			} else {
				rotateTarget.transform.Rotate(new Vector3(0, (float)Math.PI * rotationVelocity * Time.deltaTime, 0));
			}
		}
	}
}
