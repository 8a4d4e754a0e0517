/*
 * Plain data for one level: a cargo index, an icon, a start marker, help and objective texts,
 * three objective flags and a time value.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelInfoRickShaw
{
    public int selectedAssetsIndex;

    public Sprite AssetIcon;

    public GameObject RickShawPosition;

    public string LevelHelpText;

    public string ObjectiveText;

    public bool isObjectCollection;

    public bool isPhotoCaptured;

    public bool isCheckpoint;

    public float LTime;

    public LevelInfoRickShaw() { }
}
