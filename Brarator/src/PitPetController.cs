/*
 * On Awake, spawns one instance of each pet prefab at this object's position, and destroys them
 * all when this object is destroyed. Update waits until a randomly chosen time before it loops
 * over the pets again.
 */
using UnityEngine;
using System.Collections.Generic;
using NUtility.Shared;

[DisallowMultipleComponent]
public class PitPetController : MonoBehaviour
{
    public GameObject[] PetPrefabs;
    public PitCharacter Owner;
    private readonly List<GameObject> _pets = new List<GameObject>();
    private float _nextBehaviorChangeTime;

    private void Awake()
    {
        foreach (var prefab in this.PetPrefabs)
        {
            var instance = GameObject.Instantiate(prefab, this.transform.position, Quaternion.identity);
            _pets.Add(instance);
        }
    }

    public void OnDestroy()
    {
        foreach (var pet in _pets)
        {
            Destroy(pet);
        }
        _pets.Clear();
    }

    private void Update()
    {
        if (Time.time < _nextBehaviorChangeTime)
        {
            return;
        }
        // The next check comes a whole number of seconds later, drawn from RNG.R between 8 and 17.
        _nextBehaviorChangeTime = Time.time + RNG.R.Next(8, 17);


        foreach (var pet in _pets)
        {
        }
    }
}
