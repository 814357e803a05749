/*
 * Downloads one image per URL in wwwIcon, one at a time and in order, and places each into the
 * sprite slot of the same index; slot 4 is cut as a 1024 by 500 rect, every other slot as 100 by
 * 100. Start also loads the saved "day" value, and OpenUrl hands a link to the system.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class MyADS : MonoBehaviour
{
    public string[] wwwIcon;
    public Image[] sprite;
  
    private Int32 _currentDay;

    void Start()
    {
        StartCoroutine(LoadImageUrl());

        if (PlayerPrefs.HasKey("day"))
        {
            _currentDay = PlayerPrefs.GetInt("day");
        }
    }

    IEnumerator LoadImageUrl()
    {
        for (int i = 0; i < wwwIcon.Length; i++)
        {
            WWW www = new WWW(wwwIcon[i]);
            // Waits for this download to finish before starting the next one.
            yield return www;
            // A failed download leaves the slot's image as it was.
            if (!string.IsNullOrEmpty(www.error))
            {
                www.Dispose();
                continue;
            }
            // sprite needs at least as many slots as wwwIcon has URLs, and each downloaded texture
            // must be large enough for its rect.
            if (i!=4)
            {
                Sprite webicon = Sprite.Create(www.texture, new Rect(0, 0, 100, 100), new Vector2(0.1f, 0.1f));
                sprite[i].sprite = webicon;
            }
            else
            {
                Sprite webicon = Sprite.Create(www.texture, new Rect(0, 0, 1024, 500), new Vector2(0.1f, 0.1f));
                sprite[i].sprite = webicon;
            }
            www.Dispose();
         
        }
    }

  

    public void OpenUrl(string _url)
    {
        Application.OpenURL(_url);
    }
}
