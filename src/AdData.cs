/*
 * Serializable data holder: an integer id plus six public string fields.
 */
using System;

[Serializable]
public class AdData
{
    public int id;
    public string url;
    public string banner;
    public string yayinDurum;
    public string icon;
    public string oyunadi;
    public string yazi;
}
