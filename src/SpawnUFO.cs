/*
 * Runs the city attack waves. Start scales each City's ProprotionalHealth by population. Once
 * LevelManager's startSpawning is set, Update waits out a spawn timer and starts every city whose
 * attackWave matches the current wave. It then counts down each started city's warning and attack
 * delays, calling AttackWarning and then SpawnUfos. The wave advances and the timer rewinds once
 * no attack delays are pending and no city reports UnderAttack. Each list of city indexes runs in
 * parallel with its list of delay timers, entry for entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnUFO : MonoBehaviour 
{
	[HideInInspector]
	public float spawnHeight = 50.0f;
	public float minUFOheight = 1.0f;
	public float maxUFOheight = 2.0f;
	public float minUFOradius = 2.0f;
	public float maxUFOradius = 6.0f;
	public GameObject normalUfoPrefab;
	public GameObject tankUfoPrefab;
	public GameObject speedoUfoPrefab;
	private float spawnTimer = 0.0f;
	private const int spawnInterval = 5;
	private List<float> currentAttackDelayTimers;
	private List<float> currentWarningDelayTimers;
	private List<int> citiesWaitingForAttack;
	private List<int> citiesWaitingForWarning;
	private bool ufosSpawned = false;
	private LevelManager levelManager;
	private List<City> cities = new List<City>();
	private const float populationMin = 20000000.0f;
	private int currentWave = 1;


	// Use this for initialization
	void Start () 
	{
		currentWarningDelayTimers = new List<float>();
		currentAttackDelayTimers = new List<float>();
		citiesWaitingForAttack = new List<int>();
		citiesWaitingForWarning = new List<int>();
		foreach(GameObject city in GameObject.FindGameObjectsWithTag("City"))
		{
			cities.Add(city.GetComponent<City>());
		}

		List<float> populations = new List<float>();
		float maxPop = 0.0f;
		for(int i=0;i<cities.Count;++i)
		{
			float pop = cities[i].populationMax;
			populations.Add(pop);
			if(pop>maxPop)
			{
				maxPop = pop;
			}
		}

		for(int i=0;i<cities.Count;++i) 
		{
			// Example: a maxPop of 30,000,000 and a pop of 10,000,000 give 30M/50M = 0.6, which is
			// raised to 0.7 below; the largest city gets exactly 1 and no bonus.
			cities[i].ProprotionalHealth = (populations[i]+populationMin)/(maxPop+populationMin);
			if(cities[i].ProprotionalHealth<1)
			{
				cities[i].ProprotionalHealth += 0.1f;
			}
		}

		levelManager = GameObject.Find("MASTER CONTROL").GetComponent<LevelManager>();
		// Starting at the full interval delays the first wave by 5 seconds of spawning time.
		spawnTimer = spawnInterval;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(levelManager.startSpawning)
		{
			List<int> indexesToKeep = new List<int>();
			List<int> indexesToRemove = new List<int>();

			// Index i addresses both citiesWaitingForWarning and currentWarningDelayTimers, so the
			// two lists must stay equal in length and order.
			for(int i=0;i<citiesWaitingForWarning.Count;++i)
			{
				currentWarningDelayTimers[i]-= Time.deltaTime;
				if(currentWarningDelayTimers[i]<= 0)
				{
					indexesToRemove.Add(i);
					cities[citiesWaitingForWarning[i]].AttackWarning();
				}
				else
				{
					indexesToKeep.Add(i);
				}
			}

			List<int> newCitiesWaitingForWarning = new List<int>();
			foreach(int i in indexesToKeep)
			{
				newCitiesWaitingForWarning.Add(citiesWaitingForWarning[i]);
			}
			// Removing from the highest index down keeps the lower indexes that are still to be
			// removed valid.
			indexesToRemove.Reverse();
			foreach(int i in indexesToRemove)
			{
				currentWarningDelayTimers.RemoveAt(i);
			}
			citiesWaitingForWarning = newCitiesWaitingForWarning;

			indexesToKeep = new List<int>();
			indexesToRemove = new List<int>();
			for(int i=0;i<citiesWaitingForAttack.Count;++i)
			{
				currentAttackDelayTimers[i]-= Time.deltaTime;
				if(currentAttackDelayTimers[i]<= 0)
				{
					indexesToRemove.Add(i);
					cities[citiesWaitingForAttack[i]].SpawnUfos();
				}
				else
				{
					indexesToKeep.Add(i);
				}
			}
			
			List<int> newCitiesWaitingForAttack = new List<int>();
			foreach(int i in indexesToKeep)
			{
				newCitiesWaitingForAttack.Add(citiesWaitingForAttack[i]);
			}
			indexesToRemove.Reverse();
			foreach(int i in indexesToRemove)
			{
				currentAttackDelayTimers.Remove(currentAttackDelayTimers[i]);
			}
			citiesWaitingForAttack = newCitiesWaitingForAttack;

			// A new wave starts only after every pending attack delay has run out.
			if(spawnTimer<=0 && citiesWaitingForAttack.Count == 0)
			{
				if(!ufosSpawned)
				{
					for(int i=0;i<cities.Count;++i)
					{
						if(cities[i].attackWave == currentWave){
							startAttack(i);
						}
					}
					// This is set even if no city matched the wave; if no city is UnderAttack, the
					// check below then ends the wave at once.
					ufosSpawned = true;
				}

				bool allCitiesNotAttacked = true;
				foreach(City city in cities)
				{
					if(city.UnderAttack)
					{
						allCitiesNotAttacked = false;
						break;
					}
				}
				
				if(allCitiesNotAttacked)
				{
					endAttack();
				}
			}
			else
			{
				spawnTimer-=Time.deltaTime;
			}
		}
	}

	private void startAttack(int cityIndex)
	{
		cities[cityIndex].UnderAttack = true;
		currentWarningDelayTimers.Add(cities[cityIndex].warningDelay);
		currentAttackDelayTimers.Add(cities[cityIndex].attackDelay);
		citiesWaitingForAttack.Add(cityIndex);
		citiesWaitingForWarning.Add(cityIndex);
	}
	
	private void endAttack()
	{
		// Rewinds the 5-second timer and clears ufosSpawned, so the next wave number can start.
		spawnTimer = spawnInterval;
		ufosSpawned = false;
		currentWave++;
	}
	
}
