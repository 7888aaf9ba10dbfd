/*
 * Serializable pairing of a boss name with the Circle prefab it uses.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
    public class Bosses
    {
        public string Bossname;
        public Circle BossPrefab;

    }
