/*
 * Keeps every booster in one of two lists, active or passive, and recycles passive ones instead of
 * destroying them. Start assigns the static instance, seeds seven boosters and arms a timer.
 * MyUpdate is not Unity's Update, so it spawns nothing unless something else calls it; each call
 * counts the timer down and spawns another booster after a random 2 to 6 second gap.
 * ActivateBooster reuses a passive booster of the requested type and only instantiates a prefab
 * when none exists, while PassiveBooster parks a collected booster off the map for later reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterManager : MonoBehaviour
{
    public List<Booster> activeBoosters;
    public List<Booster> passiveBoosters;
    public static BoosterManager instance;

    public GameObject grow2XPrefab;
    public GameObject ghostPrefab;
    public GameObject magnetPrefab;

    public float nextBoosterTime = 1;

    void Start()
    {
        instance = this;
        activeBoosters = new List<Booster>();
        passiveBoosters = new List<Booster>();

        // ilk tane 7 booster yarat
        for (int i = 0; i < 7; i++)
        {
            SpawnNewBooster();
        }
        nextBoosterTime = 5;
    }

    public void MyUpdate()
    {
        if ((nextBoosterTime -= Time.deltaTime) < 0)
        {
            //2-6 saniye arasinda random booster spawn et
            nextBoosterTime = Random.Range(2f, 6f);
            SpawnNewBooster();
        }
    }

    /// <summary>
    /// Returns only when more than 7 are active, so a call at exactly 7 still spawns and the active
    /// count tops out at 8.
    /// </summary>
    public void SpawnNewBooster()
    {
        // aktif 7 den fazlaysa booster spawnlama
        if (activeBoosters.Count > 7)
            return;

        // Integer Random.Range excludes its upper bound, so the index runs from 0 to the number of
        // BoosterType names minus one.
        BoosterType type = (BoosterType)Random.Range(0, System.Enum.GetNames(typeof(BoosterType)).Length);
        ActivateBooster(type);
    }

    public void ActivateBooster(BoosterType type)
    {
        // passiflerden birini aktif yap, delete etme

        bool foundPassive = false;
        if (passiveBoosters.Count > 0)
        {
            for (int i = 0; i < passiveBoosters.Count; i++)
            {
                if (passiveBoosters[i].boosterType == type)
                {
                    // doğru type bulundu
                    foundPassive = true;

                    // pos ayarla
                    Vector2 pos = new Vector2(Mathf.Clamp(Random.Range(1, 100), 1, 99), Mathf.Clamp(Random.Range(1, 100), 1, 99));
                    // Integer Random.Range(1, 100) already yields 1 to 99, so the clamp never
                    // changes it and the booster lands on a whole-number spot inside the 100 by
                    // 100 map.
                    passiveBoosters[i].Position = pos;

                    //aktife al
                    activeBoosters.Add(passiveBoosters[i]);
                    passiveBoosters[i].isLive = true;

                    // pasiften cikar
                    passiveBoosters.RemoveAt(i);
                    // RemoveAt shifts later entries down, so the loop stops here; the add to the
                    // active list came first, while index i still pointed at this booster.
                    break;
                }
            }
        }

        // pasif yoksa yeni yarat
        if (foundPassive == true)
            return;

        GameObject newBooster = null;
        switch (type)
        {
            case BoosterType.grow2x:
                newBooster = GameObject.Instantiate(grow2XPrefab);
                break;
            case BoosterType.ghost:
                newBooster = GameObject.Instantiate(ghostPrefab);
                break;
            case BoosterType.magnet:
                newBooster = GameObject.Instantiate(magnetPrefab);
                break;
        }
        // Only a fresh Booster gets Scale 1.5, and Scale feeds its pickup radius in
        // CollisionSystem.PlayersToBoosterCollision; a reused one keeps whatever Scale it had.
        Booster newB = new Booster();
        newB.boosterType = type;
        newB.Scale = 1.5f;
        newB.Transform = newBooster.transform;
        Vector2 position = new Vector2(Mathf.Clamp(Random.Range(1, 100), 1, 99), Mathf.Clamp(Random.Range(1, 100), 1, 99));
        newB.Position = position;
        newB.isLive = true;

        activeBoosters.Add(newB);
    }


    public void PassiveBooster(Booster passiveBooster)
    {
        activeBoosters.Remove(passiveBooster); // aktiften at
        passiveBoosters.Add(passiveBooster); //pasife at

        //haritanin disina tasi
        passiveBooster.Position = new Vector2(200, 200);
        // (200, 200) lies outside the 100 by 100 area, and isLive false makes
        // PlayersToBoosterCollision skip it until ActivateBooster revives it.
        passiveBooster.isLive = false;
    }
}
