/*
 * Serializable inspector entry: an enemy prefab with minimum and maximum group sizes.
 */
using System;
using UnityEngine;

namespace survivAnt.Spawning {
	[Serializable]
	public class EnemySpawnProperty {
		public GameObject Prefab;
		public int MinGroupSize = 1;
		public int MaxGroupSize = 1;
	}
}
