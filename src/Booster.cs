/*
 * GameObj subclass whose only addition is a BoosterType tag.
 */
using UnityEngine;

public class Booster : GameObj
{
    public BoosterType boosterType;
}
