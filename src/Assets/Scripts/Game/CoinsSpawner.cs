/*
 * Places coin prefabs at scene spawn points as children of this object. Awake runs Spawn once,
 * which picks a random count and takes distinct points from a scratch copy of the list. SpawnAll
 * later replaces any existing coins with one coin on every point, and the tracked coins are
 * destroyed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class CoinsSpawner : MonoBehaviour
	{
		[SerializeField]
		private List<Transform> _spawnPoints;

		[SerializeField]
		private CoinScript _coin;

		[SerializeField]
		private int _minCoinCount;

		[SerializeField]
		private int _maxCoinCount;

		private List<Transform> _tempPoints = new List<Transform>();

		private List<GameObject> _coins = new List<GameObject>();

		private void Awake ()
		{
			Spawn ();
		}

		private void Spawn ()
		{
			// Random.Range with ints excludes the upper bound, so with 2 and 5 the count is 2, 3
			// or 4.
			int maxSpawn = Random.Range (_minCoinCount, _maxCoinCount);
			_tempPoints.AddRange (_spawnPoints);
			for (int i = 0; i < maxSpawn; i++) {
				int randomPump = Random.Range (0, _tempPoints.Count);

				// A destroyed or missing point tests false, so that iteration spawns nothing and
				// the point stays in the scratch list.
				if (_tempPoints [randomPump]) {
					CoinScript obj = Instantiate (_coin, _tempPoints [randomPump].position, Quaternion.identity);

					obj.transform.SetParent (transform);
						
					_coins.Add (obj.gameObject);
					_tempPoints.RemoveAt (randomPump);
				}
			}
			_tempPoints = null;
		}

		public void SpawnAll()
		{
			if (_coins != null) {
				foreach (GameObject coin in _coins) {
					GameObject.Destroy (coin);
				}
				_coins.Clear ();
			}

			for (int i = 0; i < _spawnPoints.Count; i++) {
					CoinScript obj = Instantiate (_coin, _spawnPoints [i].position, Quaternion.identity);
				obj.transform.SetParent (transform); 
				_coins.Add (obj.gameObject);
			}
		}

		private void OnDestroy ()
		{
			foreach (GameObject coin in _coins) {
				GameObject.Destroy (coin);
			}
			_coins.Clear ();
		}

		private void OnDrawGizmos ()
		{
		    foreach (var spawnPoint in _spawnPoints)
		    {
                Gizmos.matrix = spawnPoint.transform.localToWorldMatrix;
                Gizmos.DrawSphere(Vector2.zero, 1.0f);
		    }

		}
	}
}
