/*
 * Spawns waves of enemy bugs on a circle around the generator's own position, taking pooled
 * instances from prefabs and parenting them under bugContainer. GenerateEnemies picks one angle
 * per wave with GetAngleOnGenerationCircle and starts one coroutine per stage, and each coroutine
 * calls CreateEnemy until the stage's quantity is reached. Spawn angles come from the balance
 * settings read in Start, so Start must run before the first wave. GenerateEnemiesInSpawnPoint
 * instead spawns around a given point, at that point's distance from the generator. RangeFloat and
 * RangeInt are small min/max helpers used for angle windows and random counts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;

public class EnemiesGenerator : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged.
	/// </summary>
	public static EnemiesGenerator instance;

	public Transform bugContainer;

	[Space (10)]
	public Enemy CentipideEnemyPrefab;
	public Enemy SpiderEnemyPrefab;
	public Enemy Spider2EnemyPrefab;
	public Enemy AntEnemyPrefab;
	public Enemy Ant2EnemyPrefab;
	public Enemy BeeEnemyPrefab;
	public Enemy FireflyEnemyPrefab;

	/// <summary>
	/// Spawn windows of the last two waves, indexed by wave count modulo 2, so a new wave can avoid
	/// the window of the one before it.
	/// </summary>
	private RangeFloat[] _previousWavesAngles;
	private int _generationCircleRadius = 8; //radius of the circle along which the bugs are created
	private float _spawnAreaAngle = 20f;
	private int _wavesGenerated;

	private WaveBalanceSO balance;

	private int minRightAngle;
	private int maxRightAngle;
	private int minLeftAngle;
	private int maxLeftAngle;

	void Awake () {

		if (instance == null) {
			instance = this;
		}

		_previousWavesAngles = new RangeFloat[2];

	}

	// Use this for initialization
	void Start () {
		balance = BalanceManager.instance.balanceSettings;
		CalculateSpawnAngles ();
	}

	/// <summary>
	/// Turns the configured angle into two windows on either side of the horizontal axis. With
	/// angle 20, the right window is -20 to 20 degrees and the left one is 160 to 200. The Random
	/// case uses Unity's integer Random.Range, so largeAngle itself is never picked. The same angle
	/// also becomes the width of one wave's spawn area.
	/// </summary>
	private void CalculateSpawnAngles () {
		int angle = 0;

		switch (balance.spawnAngleType) {
			case SpawnAngleType.Small:
				angle = balance.smallAngle;
				break;
			case SpawnAngleType.Medium:
				angle = balance.mediumAngle;
				break;
			case SpawnAngleType.Large:
				angle = balance.largeAngle;
				break;
			case SpawnAngleType.Random:
				angle = Random.Range (balance.smallAngle, balance.largeAngle);
				break;
		}

		minRightAngle = -angle;
		maxRightAngle = angle;
		minLeftAngle = 180 - angle;
		maxLeftAngle = 180 + angle;

		_spawnAreaAngle = angle;
	}

	/// <summary>
	/// The angle is chosen before _wavesGenerated is incremented, because
	/// GetAngleOnGenerationCircle uses the count to pick its history slot. All stages of the wave
	/// share this angle and run in parallel, each delayed by its own stageDelay.
	/// </summary>
	public void GenerateEnemies (Wave wave) {
		float randomAngle = GetAngleOnGenerationCircle ();

		foreach (var stage in wave.stageEnemies) {
			StartCoroutine (GenerationCoroutine (stage, randomAngle));
		}
		_wavesGenerated++;
	}

	IEnumerator GenerationCoroutine (Stage stage, float randomAngle) {
		int generated = 0;
		if (stage.stageDelay != 0)
			yield return new WaitForSeconds (stage.stageDelay);

		// CreateEnemy may create a whole group at once and returns how many it created. The
		// remaining quantity is passed in, and the loop stops once the total reaches
		// stage.quantity.
		while (generated < stage.quantity) {
			// Picks a point within half the spawn area on either side of the wave's angle, in
			// degrees, then converts to radians for Cos and Sin. For example, with angle 10 and
			// area 20 the point lies between 0 and 20 degrees, at radius 8.
			float angleInSpawnArea = Random.Range (randomAngle - _spawnAreaAngle / 2f, randomAngle + _spawnAreaAngle / 2f) * Mathf.Deg2Rad;
			float x = transform.position.x + _generationCircleRadius * Mathf.Cos (angleInSpawnArea);
			float y = transform.position.y + _generationCircleRadius * Mathf.Sin (angleInSpawnArea);
			;
			generated += CreateEnemy (stage.enemyType, new Vector2 (x, y), stage.quantity - generated);

			yield return new WaitForEndOfFrame ();
		}
	}

	internal void DestroyAllBugs () {
		if (bugContainer.childCount == 0) {
			return;
		}
		bugContainer.DestroyAllChildren ();
	}

	/// <summary>
	/// Only children tagged "Enemy" are removed; other objects under the container stay.
	/// </summary>
	internal void DestroyBadBugs () {
		if (bugContainer.childCount == 0) {
			return;
		}
		foreach (Transform child in bugContainer) {
			if (child.CompareTag ("Enemy"))
				Destroy (child.gameObject);
		}
	}

	public void ActivationBugContainer (bool activate) {
		bugContainer.gameObject.SetActive (activate);
	}

	/// <summary>
	/// Creates an enemy.
	/// </summary>
	/// <returns>The quantity of created enemies.</returns>
	/// <param name="spawnPoint">Spawn point.</param>
	private int CreateEnemy (EnemyType type, Vector2 spawnPoint, int quantity) {
		GameObject bug = null;
		Vector3 bugScaleVariation = new Vector3 ();
		// Each bug gets one random offset, within plus or minus bugScaleVariation, added to its
		// prefab scale on x and y; z stays at 1.
		float _scaleVariation = Random.Range (-balance.bugScaleVariation, balance.bugScaleVariation);
		bugScaleVariation.x = _scaleVariation;
		bugScaleVariation.y = _scaleVariation;

		if (type == EnemyType.Spider) {
			bug = SpiderEnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			bug.transform.localScale = new Vector3 (balance.spiderPrefabScale, balance.spiderPrefabScale, 1) + bugScaleVariation;
		} else if (type == EnemyType.Spider2) {
			bug = Spider2EnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			bug.transform.localScale = new Vector3 (balance.spiderPrefabScale, balance.spiderPrefabScale, 1) + bugScaleVariation;
		} else if (type == EnemyType.Ant) {
			bug = AntEnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			bug.transform.localScale = new Vector3 (balance.antPrefabScale, balance.antPrefabScale, 1) + bugScaleVariation;
			var ant = bug.GetComponent<Ant> ();
			ant.IsLeader = true;
			// With more than one bug left, a leader ant builds its group through SetGroupQuantity
			// and counts itself plus the value returned, then starts itself and returns early.
			// With one bug left, it falls through and is started as a single enemy.
			if (quantity > 1) {
				var restQuantity = 1 + ant.SetGroupQuantity (quantity, Ant2EnemyPrefab);
				ant.EnemyStart ();
				return restQuantity;
			}
		} else if (type == EnemyType.Ant2) {
			bug = Ant2EnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			bug.transform.localScale = new Vector3 (balance.antPrefabScale, balance.antPrefabScale, 1) + bugScaleVariation;
			var ant = bug.GetComponent<Ant> ();
			ant.IsLeader = true;
			if (quantity > 1) {
				var restQuantity = 1 + ant.SetGroupQuantity (quantity, Ant2EnemyPrefab);
				ant.EnemyStart ();
				return restQuantity;
			}
		} else if (type == EnemyType.Centipede) {
			bug = CentipideEnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			var ant = bug.GetComponent<Ant> ();
			ant.IsLeader = true;
			// A centipede forms a group only when the remaining quantity reaches the group
			// minimum; otherwise one unit is started alone below. Its scale is not changed.
			if (quantity >= ant.AntsInGroup.Min) {
				var restQuantity = 1 + ant.SetGroupQuantity (quantity, CentipideEnemyPrefab);
				ant.EnemyStart ();
				return restQuantity;
			}
		} else if (type == EnemyType.Bee) {
			bug = BeeEnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			bug.transform.localScale = new Vector3 (balance.beePrefabScale, balance.beePrefabScale, 1) + bugScaleVariation;
		} else if (type == EnemyType.Firefly) {
			bug = FireflyEnemyPrefab.GetPooledInstance<Enemy> (spawnPoint, bugContainer).gameObject;
			bug.transform.localScale = new Vector3 (balance.fireflyPrefabScale, balance.fireflyPrefabScale, 1) + bugScaleVariation;
		}
		// Reached by every spawn that did not return a group count, so each counts as one enemy.
		var enemy = bug.GetComponent<Enemy> ();
		enemy.EnemyStart ();

		return 1;
	}

	/// <summary>
	/// Gets the random angle from generation circle.
	/// Angles will be generated between the angles (-angle; angle) and (180 - angle; 180 + angle)
	/// </summary>
	private float GetAngleOnGenerationCircle () {
		float randomAngle;
		// The first wave has no previous window to avoid, so a side is picked by a coin flip;
		// Random.Range(0, 2) yields 0 or 1.
		if (_wavesGenerated == 0) {
			randomAngle = Random.Range (0, 2) == 0 ?
				Random.Range (minRightAngle, maxRightAngle) :
				Random.Range (minLeftAngle, maxLeftAngle);
		} else {
			var attempts = 0;
			do {
				attempts++;
				randomAngle = Random.Range (0, 2) == 0 ?
					Random.Range (minRightAngle, maxRightAngle) :
					Random.Range (minLeftAngle, maxLeftAngle);

				// Index (_wavesGenerated + 1) % 2 equals (_wavesGenerated - 1) % 2, the slot
				// written by the previous wave. The candidate is kept only if its centre and both
				// edges lie outside that window. After five failed attempts, the last candidate is
				// used anyway.
				if (!_previousWavesAngles[(_wavesGenerated + 1) % 2].ValueInRange (randomAngle) &&
					!_previousWavesAngles[(_wavesGenerated + 1) % 2].ValueInRange (randomAngle - _spawnAreaAngle / 2f) &&
					!_previousWavesAngles[(_wavesGenerated + 1) % 2].ValueInRange (randomAngle + _spawnAreaAngle / 2f)) {
					break;
				}

			} while (attempts < 5);
		}

		// Stores this wave's window in the slot for the current count, overwriting the window from
		// two waves ago.
		_previousWavesAngles[_wavesGenerated % 2] = new RangeFloat (randomAngle - _spawnAreaAngle / 2f, randomAngle + _spawnAreaAngle / 2f);

		return randomAngle;
	}

	public void GenerateEnemiesInSpawnPoint (Stage stage, Vector2 spawnPoint) {
		StartCoroutine (GenerationCoroutineInPoint (stage, spawnPoint));
	}

	IEnumerator GenerationCoroutineInPoint (Stage stage, Vector2 spawnPoint) {
		int generated = 0;
		if (stage.stageDelay != 0)
			yield return new WaitForSeconds (stage.stageDelay);

		var spawnAreaAngle = 30;

		Vector3 generationAreaVector = MathHelper.PerpendicularVector2D (spawnPoint - (Vector2) (transform.position), true).normalized;

		while (generated < stage.quantity) {
			//calculate angle between the center and spawn point
			var generationCircleRadius = Vector2.Distance (transform.position, spawnPoint);
			var angleBetween = (MathHelper.AngleOnCircle (transform.position, spawnPoint)) * Mathf.Rad2Deg;
			var randomAngle = Random.Range (angleBetween - spawnAreaAngle / 2, angleBetween + spawnAreaAngle / 2) * Mathf.Deg2Rad;
			;
			float x = transform.position.x + generationCircleRadius * Mathf.Cos (randomAngle);
			float y = transform.position.y + generationCircleRadius * Mathf.Sin (randomAngle);

			Vector2 realSpawnPoint = new Vector2 (x, y);

			generated += CreateEnemy (stage.enemyType, realSpawnPoint, stage.quantity - generated);
			// Spawns on this path are spaced 0.1 seconds apart rather than one frame.
			yield return new WaitForSeconds (.1f);
		}
	}
}

[System.Serializable]
public struct RangeFloat {
	public float Min;
	public float Max;

	public RangeFloat (float min, float max) {
		this.Min = min;
		this.Max = max;

		// Precondition: min < max. A spawn area angle of 0 would give equal bounds and fail this
		// assertion.
		Assert.IsTrue (min < max);
	}

	public bool ValueInRange (float value) {
		// Both bounds are inclusive.
		return Min <= value && value <= Max;
	}

	public float RandomValue () {
		return Random.Range (Min, Max);
	}
}

[System.Serializable]
public struct RangeInt {
	public int Min;
	public int Max;

	// Max inclusive.
	public int RandomValue () {
		// Unity's integer Random.Range excludes its upper bound, hence Max + 1: Min 2 and Max 4
		// yield 2, 3 or 4.
		return Random.Range (Min, Max + 1);
	}
}
