/*
 * Holds the skin sets configured in the inspector and selects the one in use. Initialize must run
 * before note objects start, because their Start methods read usingSkin.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoteSkinDB : MonoBehaviour
{
    public static NoteSkinDB instance;

    [SerializeField]
    public List<NoteSkins> noteSkins;

    public NoteSkins usingSkin;

    public void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Initialize()
    {
        // InGameID is 1-based, so InGameID 3 selects noteSkins[2]. Without a skin item database,
        // the first skin is used.
        int index = 1;

        if (SkinItemDB_R.instance != null) {
           
            index = SkinItemDB_R.instance.FindSkinItemWithID(PlayerDBManager_R.Instance.wearNote).InGameID;
        }

        usingSkin = noteSkins[index - 1];
    }
}

[System.Serializable]
public class NoteSkins
{
    public Texture dongsiNote;
    public Texture longNoteHead;
    public Texture longNoteBody;
    public Texture normalNote;
    public Texture slideNoteHead;
    public Texture slideNoteLine;
    public Sprite swipeNote;
    public Sprite swipeNoteSingle;
}
