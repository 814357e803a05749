using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the food items and keeps the ejected-mass pool: eaten mass is parked inactive and reused
/// before a new one is instantiated.
/// </summary>
public class poolManager : MonoBehaviour
{
    public static poolManager instance;

    public GameObject eatablePrefab;

    public GameObject ejectedMassPrefab;

    public List<GameObject> ejectedMassPool = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public GameObject SpawnEatableObject(Vector3 position)
    {
        return Instantiate(eatablePrefab, position, Quaternion.identity);
    }

    public GameObject SpawnEjectedMass(Vector3 position)
    {
        if (ejectedMassPool.Count == 0)
            return Instantiate(ejectedMassPrefab, position, Quaternion.identity);
        GameObject mass = ejectedMassPool[ejectedMassPool.Count - 1];
        ejectedMassPool.RemoveAt(ejectedMassPool.Count - 1);
        mass.transform.position = position;
        mass.SetActive(true);
        return mass;
    }

    public void AddEjectedMassesToPool(GameObject mass)
    {
        mass.SetActive(false);
        ejectedMassPool.Add(mass);
    }
}
