/*
 * Plain value records with public fields and no behaviour: an animation step, a placed object, a
 * task (WStory's title shows its comix field), and an upgradable object holding level and price
 * arrays.
 */
using UnityEngine;

public struct ImportedAnimation
{
    public string id;
    public string from;

    public float start_time;
    public float duration;

    public string type;

    public float x;
    public float y;
    public float angle;
    public float alpha;
    public float scale;

    public string path;
}

public struct ImportedObject
{
    public float x;
    public float y;
    public float angle;

    public string name;
    public string path;
    public string group;
}

public struct ImportedTask
{
    public int id;
    public int type;
    public int back;
    public int comix;
}

public struct UpgradedObject
{
    public string name;
    public int[] level;
    public int[] price;
}
