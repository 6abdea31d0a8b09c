/*
 * Serializable offer record: link, icon, name and a coin amount.
 */
using System;


[Serializable]
public class GameOfferData
{
    public string url;
    public string icon;
    public string name;
    public int coins;

}
