/*
 * At start, shows moregames1 only when Unity reports some network reachability and hides it
 * otherwise, logging which case applied; the check runs once.
 */
using UnityEngine;

public class CheckInternet : MonoBehaviour
{
    public GameObject moregames1;
   

    // Use this for initialization
    void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Error. Check internet connection!");
            moregames1.SetActive(false);
        }
        else
        {
            Debug.Log("DONE. Check internet connection!");
            moregames1.SetActive(true);
       }
    }
}
