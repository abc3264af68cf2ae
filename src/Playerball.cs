/*
 * Handles the player ball's trigger contacts by tag, reporting score, checkpoints, combos and game
 * over to the GameManager. Pellet pickups count down to growing the body through PlayerController,
 * and a tail-pass bonus runs as a short delayed coroutine. Once earned, that bonus stays locked
 * until the body has grown further. Public methods switch the trail and shield look between normal
 * and shield settings, fade it back gradually and show enemy-kill feedback.
 */
using System.Collections;
using HyperCasual;
using HyperCasual.Vibration;
using UnityEngine;

public class Playerball : MonoBehaviour
{
	private float curYspeed;

	private float prevYspeed;

	public GameObject particleBallSmashed;

	public GameManager gameManager;

	public GameObject shadowProjector;

	public CamMover camMover;

	public PlayerController playerController;

	public SleekRender.SleekRenderSettings sleekSettingsObj;

	public FadeOutManager fadeManager;

	public TrailRenderer trailRend;

	private float minSpeedToShowTrail;

	private float currentBallSpeed;

	private float trailWidthNormal;

	private float trailWidthShield;

	private float trailTimeNormal;

	private float trailTimeShield;

	public Color trailColorNormal;

	public Color trailColorShield;

	public ParticleSystem reactionParticle1;

	public GameObject particleKillEnemy;

	public GameObject shieldEffect;

	public GameObject shieldEffect_Smoke;

	public GameObject particleSweat;

	public GameObject scoreFeedback3dText;

	private int pointsForEnemyKilled;

	public AudioClip sound_ScorePoints;

	public AudioClip sound_DestroyObst;

	private float bufferTimeBeforeEnemyRespawn;

	public int pelletsNeededToGainBodypart;

	/// <summary>
	/// Counts down from pelletsNeededToGainBodypart with each pellet eaten and is reset when a body
	/// part is added.
	/// </summary>
	private int pelletsRemainingForNextBodypart;

	private bool alreadyPassedNearTail = false;

	/// <summary>
	/// Body length recorded when the last tail bonus was paid; the bonus is re-armed only after
	/// growth past this value.
	/// </summary>
	private int bodyLengthWhenPassNearTail;

	private bool tailBonusEnabled;

	private bool CoroutineIsRunning;

	private Coroutine passNearTailCoroutine;

	private void Start()
	{
		minSpeedToShowTrail = 1f;
		pointsForEnemyKilled = 25;
		trailWidthNormal = 1.5f;
		trailWidthShield = 3f;
		trailTimeNormal = 0.3f;
		trailTimeShield = 0.5f;
		float clampedLevel = Mathf.Clamp(GameManager.currentLevel, 0, 100);
		// The buffer shrinks as the level rises: level 0 gives 5 s, level 40 gives 3 s, and level
		// 80 or higher gives 1 s after clamping.
		float respawnBuffer = 5f - clampedLevel / 20f;
		bufferTimeBeforeEnemyRespawn = Mathf.Clamp(respawnBuffer, 1f, 10f);
		pelletsRemainingForNextBodypart = pelletsNeededToGainBodypart;
		alreadyPassedNearTail = false;
	}

	private void OnEnable()
	{
		prevYspeed = 0f;
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
	}

	public void EnableTrail()
	{
		trailRend.enabled = true;
	}

	private void DieFromBumpIntoBody()
	{
		Debug.Log(Time.time + " - PLAYERBALL >> DIE FROM BUMP INTO BODY");
		SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.NotificationFailure);
		reactionParticle1.transform.position = transform.position;
		reactionParticle1.Play();
		gameManager.GameOver();
		enabled = false;
	}

	public void UpdateTrailEffect(bool shieldOn)
	{
		// Emission is restored here because TurnOffEffectsGradually drops it to zero.
		ParticleSystem.EmissionModule emission = shieldEffect.GetComponent<ParticleSystem>().emission;
		emission.rateOverTime = 4f;
		shieldEffect.SetActive(shieldOn);
		if (shieldOn)
		{
			trailRend.startWidth = trailWidthShield;
			trailRend.startColor = trailColorShield;
			trailRend.time = trailTimeShield;
		}
		else
		{
			trailRend.startWidth = trailWidthNormal;
			trailRend.startColor = trailColorNormal;
			trailRend.time = trailTimeNormal;
		}
	}

	public IEnumerator TurnOffEffectsGradually(float duration)
	{
		ParticleSystem par = shieldEffect.GetComponent<ParticleSystem>();
		ParticleSystem.EmissionModule em = par.emission;
		em.rateOverTime = 0f;
		float trWide = trailWidthShield;
		float trNarrow = trailWidthNormal;
		float timeLong = trailTimeShield;
		float timeShort = trailTimeNormal;
		// The step count comes from the frame time when the coroutine starts; for example, 0.5 s
		// at 0.02 s per frame gives 25 frames with a step of 0.04. A duration of 0 makes the step
		// infinite, so the loop runs once.
		float step = 1f / (duration / Time.deltaTime);
		for (float progress = 0f; progress < 1f; progress += step)
		{
			trailRend.startWidth = Mathf.Lerp(trWide, trNarrow, progress);
			trailRend.time = Mathf.Lerp(timeLong, timeShort, progress);
			yield return new WaitForEndOfFrame();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		switch (other.tag)
		{
		case "Checkpoint":
			other.gameObject.SetActive(false);
			gameManager.GetComponent<GameManager>().PassCheckpoint();
			break;
		case "PlayerBody":
			Debug.Log(Time.time + " - PLAYER BUMPED INTO HIS OWN BODY ! ===========================");
			DieFromBumpIntoBody();
			// Cancels a pending tail bonus and hides its text so no bonus is paid after the player
			// dies.
			if (CoroutineIsRunning)
			{
				if (passNearTailCoroutine != null)
				{
					StopCoroutine(passNearTailCoroutine);
				}
				CoroutineIsRunning = false;
				scoreFeedback3dText.SetActive(false);
			}
			break;
		case "PlayerTail":
			// Only one bonus can start while alreadyPassedNearTail is false, and that flag is set
			// before the coroutine's first wait.
			if (!alreadyPassedNearTail && tailBonusEnabled)
			{
				Debug.Log(Time.time + " - PLAYER TOUCHED HIS TAIL ! ================= " + other.gameObject.name);
				passNearTailCoroutine = StartCoroutine(PassNearTailSlightlyDelayed(other.gameObject));
			}
			break;
		case "Pellet":
		{
			gameManager.UpdateScore(1);
			gameManager.DecrementTotalPellets();
			// The pellet is re-tagged instead of destroyed, so touching it again goes to the
			// DeadPellet case and breaks the combo.
			other.gameObject.tag = "DeadPellet";
			other.gameObject.GetComponent<MeshRenderer>().enabled = false;
			// The pitch rises with the combo; a combo of 10 gives a pitch of 1.3.
			float soundPitch = 1f + GameManager.pelletCombo * 0.03f;
			gameManager.PlaySoundFromSource1(sound_ScorePoints, soundPitch);
			SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.ImpactLight);
			pelletsRemainingForNextBodypart--;
			// With 3 pellets needed, every third pellet adds a part, but only while pellets remain
			// in the level.
			if (pelletsRemainingForNextBodypart <= 0 && gameManager.GetTotalPellets() > 0)
			{
				playerController.AddBodyPart();
				pelletsRemainingForNextBodypart = pelletsNeededToGainBodypart;
			}
			GameManager.pelletCombo++;
			// The tail bonus is re-armed once the body has more than 2 parts beyond its recorded
			// length; for example, a length of 10 re-arms at 13.
			if (playerController.GetBodyPartsNumber() > bodyLengthWhenPassNearTail + 2)
			{
				alreadyPassedNearTail = false;
			}
			break;
		}
		case "DeadPellet":
			GameManager.pelletCombo = 0;
			playerController.MouthOoh();
			break;
		}
	}

	public IEnumerator PassNearTailSlightlyDelayed(GameObject tailObject)
	{
		CoroutineIsRunning = true;
		// The shared feedback text is placed 20 units above the touched tail piece.
		Vector3 pos = tailObject.transform.position + new Vector3(0f, 20f, 0f);
		scoreFeedback3dText.transform.position = pos;
		SuperTextMesh scoreText = scoreFeedback3dText.GetComponentInChildren<SuperTextMesh>(true);
		string nearTailTxt = NearTailText();
		scoreText.text = nearTailTxt + "\n+ 100";
		alreadyPassedNearTail = true;
		// The score is added only after this short delay, so dying in the meantime can cancel it.
		yield return new WaitForSeconds(0.06f);
		gameManager.UpdateScore(100);
		scoreFeedback3dText.SetActive(true);
		particleSweat.SetActive(true);
		SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.NotificationSuccess);
		gameManager.PassNearTail();
		bodyLengthWhenPassNearTail = playerController.GetBodyPartsNumber();
		CoroutineIsRunning = false;
	}

	public string NearTailText()
	{
		// The integer Random.Range excludes its upper bound, so it picks among cases 0 to 4.
		switch (Random.Range(0, 5))
		{
			case 0:
				return "好近啊!";
			case 1:
				return "好险!";
			case 2:
				return "端\n奖励!";
			case 3:
				return "唷!";
			case 4:
				return "你好啊\n尾巴!";
			default:
				return "侥幸\n脱险!";
		}
	}

	public void KillEnemy(GameObject colObj)
	{
		Debug.Log(Time.time + " - FUNCTION : Destroy Enemy");
		// The combo grows before the multiply, so with a combo of 3 this kill is worth 75 points.
		GameManager.enemyCombo++;
		int points = pointsForEnemyKilled * GameManager.enemyCombo;
		Vector3 position = colObj.transform.position + Vector3.up * 16f;
		// Each kill gets its own copy of the text template, so several kill scores can show at
		// once.
		GameObject scoreFeedback = Instantiate(scoreFeedback3dText, position, Quaternion.identity);
		scoreFeedback.SetActive(true);
		SuperTextMesh scoreText = scoreFeedback.GetComponentInChildren<SuperTextMesh>();
		scoreText.text = "+" + points;
		scoreText.size = 12f;
		scoreFeedback.GetComponentInChildren<TextAnim>().enabled = true;
		gameManager.UpdateScore(points);
		gameManager.StartCoroutine(gameManager.SlomoEffect(0.1f, 1.25f));
		Instantiate(particleKillEnemy, colObj.transform.position, colObj.transform.rotation).SetActive(true);
		SettingsObject<VibrationManager>.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy);
		gameManager.PlaySoundFromSource3(sound_DestroyObst, 1f);
	}

	public void SetTailBonusEnabled(bool status)
	{
		tailBonusEnabled = status;
	}

	private void OnCollisionExit2D(Collision2D col)
	{
	}

	public void HideTrailForCheatHidePlayer(float minspeed)
	{
		minSpeedToShowTrail = minspeed;
	}
}
