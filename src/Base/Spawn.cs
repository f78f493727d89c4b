/*
 * Spawns birds, crates and clouds on timers. Start schedules four staggered repeating bird spawns,
 * one crate spawn and one cloud spawn, and Update adds a fifth bird schedule once the player's
 * score reaches 10. Each spawn method picks a random prefab and a random spawn point, then
 * instantiates the prefab there with that point's rotation.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Spawn : MonoBehaviour {

	public Transform[] BirdSpawns;
	public Transform[] UpgradesSpawns;
	public Transform[] CloudSpawns;
	public GameObject[] Clouds;
	public GameObject[] Birds;
	public Transform BirdInstant;
	public Transform CheatInstant;
	public Transform[] CloudsInstant;
	public Transform[] Crates;
	public Transform[] CrateSpawns;
	public bool SpawnedBird;
	public bool SpawnedCloud;
	public int BirdSpawnRate;
	public int CloudSpawnRate;
	public int CrateSpawnRate;
	public bool AddedBird;
	public bool AddedBirdSet;
	public Player PlayerFind;

	public virtual void Start () {
		Birds = GameObject.FindGameObjectsWithTag("Bird");
		Clouds = GameObject.FindGameObjectsWithTag("Cloud");
		PlayerFind = (Player)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Player));
		// The four bird schedules share one period and start at 0, 1, 2 and 3 seconds; with a
		// BirdSpawnRate of 4, a bird appears about every second.
		InvokeRepeating("SpawnBird", 0, BirdSpawnRate);
		InvokeRepeating("SpawnBird", 1, BirdSpawnRate);
		InvokeRepeating("SpawnBird", 2, BirdSpawnRate);
		InvokeRepeating("SpawnBird", 3, BirdSpawnRate);
		InvokeRepeating("SpawnCrate", 10, CrateSpawnRate);
		InvokeRepeating("SpawnCloud", 4, CloudSpawnRate);
		AddedBird = false;
	}
	
	public virtual void Update () {
		// AddedBird makes this branch run only once, and the extra bird schedule starts 5 seconds
		// after that.
		if ((!AddedBird) && (PlayerFind.CurScore >= 10)) {
				AddedBird = true;
				InvokeRepeating("SpawnBird", 5, BirdSpawnRate);
			}
	}
	
	public virtual void SpawnCrate() {
		// The integer Random.Range excludes its upper bound, so each index is from 0 to Length -
		// 1.
		int crate = UnityEngine.Random.Range(0, Crates.Length);
		int crateSpawn = UnityEngine.Random.Range(0, CrateSpawns.Length);
		GameObject.Instantiate(Crates[crate], CrateSpawns[crateSpawn].position, CrateSpawns[crateSpawn].rotation);
	}
	
	public virtual void SpawnBird() {	
		int number = UnityEngine.Random.Range(0, BirdSpawns.Length);
		GameObject.Instantiate(BirdInstant, BirdSpawns[number].position, BirdSpawns[number].rotation);
	}
	
	public virtual void SpawnCloud() {
		int cloud = UnityEngine.Random.Range(0, CloudsInstant.Length);
		int number = UnityEngine.Random.Range(0, CloudSpawns.Length);
		GameObject.Instantiate(CloudsInstant[cloud], CloudSpawns[number].position, CloudSpawns[number].rotation);	
	}
}
